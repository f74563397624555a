using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;
#if UNITY_IOS
using UnityEngine.SocialPlatforms.GameCenter;
#endif
namespace Achievements
{
    public class AchievementManager : SingletonMonoBehaviour<AchievementManager>
    {
        ImplementationBase implementation = new AndroidImplementation();

        Dictionary<AchievementType, bool> achieved = new Dictionary<AchievementType, bool>();

        void Start()
        {
            Init();
        }

        void Init()
        {
            if (this.achieved.Count == 0)
            {
                ReportAllAchieved();
            }
        }

        public void ReportAllAchieved()
        {
            for (int i = 0; i < (int)AchievementType.Count; i++)
            {
                AchievementType iAchievement = (AchievementType)i;
                achieved[iAchievement] = SaveManager.Current.HasAchieved(iAchievement);
            }

            implementation.Init(achieved);
        }

        public void ReportSucceded(string identifier)
        {
            implementation.ReportSucceded(identifier);
        }

        internal void ShowAchievementUI(Action callback)
        {
            implementation.ShowAchievementUI(callback);
        }

        public virtual int AchievedCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < (int)AchievementType.Count; i++)
                {
                    if (achieved[(AchievementType)i])
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public virtual int Total { get { return (int)AchievementType.Count; } }

        void CheckBooleanAchievement(AchievementType achievement)
        {
            if (!achieved[achievement])
            {
                achieved[achievement] = true;
                SaveManager.Current.SetAchievement(achievement, true);
                StartCoroutine(implementation.ShowAchievement(achievement));
            }
        }

        public void NotifyBuild(BuildingType type)
        {
            Init();
            switch (type.Name)
            {
                case "Workplace1":
                    this.CheckBooleanAchievement(AchievementType.BuildWorkplace1);
                    break;
                case "Workplace2":
                    this.CheckBooleanAchievement(AchievementType.BuildWorkplace2);
                    break;
                case "Workplace3":
                    this.CheckBooleanAchievement(AchievementType.BuildWorkplace3);
                    break;
                case "Workplace4":
                    this.CheckBooleanAchievement(AchievementType.BuildWorkplace4);
                    break;
                case "Workplace5":
                    this.CheckBooleanAchievement(AchievementType.BuildWorkplace5);
                    break;
                case "Workplace6":
                    this.CheckBooleanAchievement(AchievementType.BuildWorkplace6);
                    break;
                case "Workplace7":
                    this.CheckBooleanAchievement(AchievementType.BuildWorkplace7);
                    break;
                case "Workplace8":
                    this.CheckBooleanAchievement(AchievementType.BuildWorkplace8);
                    break;
                case "Workplace9":
                    this.CheckBooleanAchievement(AchievementType.BuildWorkplace9);
                    break;
                case "Workplace10":
                    this.CheckBooleanAchievement(AchievementType.BuildWorkplace10);
                    break;
                default:
                    break;
            }
        }

        public void NotifyAgeUnlocked(Age age)
        {
            Init();
            switch (age.Name)
            {
                case "Ancient":
                    this.CheckBooleanAchievement(AchievementType.UnlockAncient);
                    break;
                case "Middle":
                    this.CheckBooleanAchievement(AchievementType.UnlockMiddle);
                    break;
                case "Industrial":
                    this.CheckBooleanAchievement(AchievementType.UnlockIndustrial);
                    break;
                case "Modern":
                    this.CheckBooleanAchievement(AchievementType.UnlockModern);
                    break;
                case "Space":
                    this.CheckBooleanAchievement(AchievementType.UnlockSpace);
                    break;
                default:
                    break;

            }
        }

        public void NotifyReachTheMoon()
        {
            Init();
            this.CheckBooleanAchievement(AchievementType.ReachTheMoon);
        }

        public void NotifyPrestige()
        {
            Init();
            this.CheckBooleanAchievement(AchievementType.Prestige);
        }

        public void NotifyUnlockAllDinosaurs()
        {
            Init();
            this.CheckBooleanAchievement(AchievementType.UnlockAllDinosaurs);
        }
    }

    internal class AndroidAchievements
    {
        public static Dictionary<AchievementType, string> achievementIds = new Dictionary<AchievementType, string>()
        {
            {AchievementType.BuildWorkplace1, "ACHIEVEMENT_ID_BUILD_WORKPLACE_1"},
            {AchievementType.BuildWorkplace2, "ACHIEVEMENT_ID_BUILD_WORKPLACE_2"},
            {AchievementType.BuildWorkplace3, "ACHIEVEMENT_ID_BUILD_WORKPLACE_3"},
            {AchievementType.BuildWorkplace4, "ACHIEVEMENT_ID_BUILD_WORKPLACE_4"},
            {AchievementType.BuildWorkplace5, "ACHIEVEMENT_ID_BUILD_WORKPLACE_5"},
            {AchievementType.BuildWorkplace6, "ACHIEVEMENT_ID_BUILD_WORKPLACE_6"},
            {AchievementType.BuildWorkplace7, "ACHIEVEMENT_ID_BUILD_WORKPLACE_7"},
            {AchievementType.BuildWorkplace8, "ACHIEVEMENT_ID_BUILD_WORKPLACE_8"},
            {AchievementType.BuildWorkplace9, "ACHIEVEMENT_ID_BUILD_WORKPLACE_9"},
            {AchievementType.BuildWorkplace10, "ACHIEVEMENT_ID_BUILD_WORKPLACE_10"},
            {AchievementType.UnlockAncient , "ACHIEVEMENT_ID_UNLOCK_ANCIENT"},
            {AchievementType.UnlockMiddle, "ACHIEVEMENT_ID_UNLOCK_MIDDLE"},
            {AchievementType.UnlockIndustrial, "ACHIEVEMENT_ID_UNLOCK_INDUSTRIAL"},
            {AchievementType.UnlockModern, "ACHIEVEMENT_ID_UNLOCK_MODERN"},
            {AchievementType.UnlockSpace, "ACHIEVEMENT_ID_UNLOCK_SPACE"},
            {AchievementType.ReachTheMoon, "ACHIEVEMENT_ID_REACH_THE_MOON"},
            {AchievementType.Prestige, "ACHIEVEMENT_ID_PRESTIGE"},
            {AchievementType.UnlockAllDinosaurs, "ACHIEVEMENT_ID_UNLOCK_ALL_DINOSAURS"}
        };
    }

    public class AndroidImplementation : ImplementationBase
    {
        static Action<bool> ignoreResult = delegate (bool var) { };

        public override void Init(Dictionary<AchievementType, bool> achieved)
        {
            if (!UnityEngine.Social.localUser.authenticated)
                return;

            foreach (var achievement in achieved)
            {
                if (achievement.Value && AndroidAchievements.achievementIds.ContainsKey(achievement.Key))
                {
                    Social.ReportProgress(AndroidAchievements.achievementIds[achievement.Key], 100f, ignoreResult);
                }
            }
        }

        public override IEnumerator ShowAchievement(AchievementType achievement)
        {
            if (!UnityEngine.Social.localUser.authenticated)
            {
                yield break;
            }

            Debug.Log("Android Report Achievement " + achievement);
            if (AndroidAchievements.achievementIds.ContainsKey(achievement))
            {
                Social.ReportProgress(AndroidAchievements.achievementIds[achievement], 100f, ignoreResult);
            }
        }

        internal override void ShowAchievementUI(Action callback)
        {
            Social.ShowAchievementsUI();
        }
    }

    public class ImplementationBase
    {
        public virtual void Init(Dictionary<AchievementType, bool> achieved)
        {

        }

        public virtual IEnumerator ShowAchievement(AchievementType achievement)
        {
            yield break;
        }

        public virtual void OnGUI()
        {

        }

        public virtual void ReportSucceded(string id)
        {

        }

        internal virtual void ShowAchievementUI(Action callback)
        {
            callback.Invoke();
        }
    }

    public class IOSImplementation : ImplementationBase
    {
        public override void Init(Dictionary<AchievementType, bool> achieved)
        {
            foreach (AchievementType achievement in achieved.Keys)
            {
                if (achieved[achievement])
                {
                    IEnumerator enumerator = ShowAchievement(achievement);
                    while (enumerator.MoveNext()) { }
                }
            }
        }

        public override IEnumerator ShowAchievement(AchievementType type)
        {
            if (!SaveManager.Current.AchievementShown(type))
            {
                Debug.Log("Report achievement " + type);
            }
            yield break;
        }

        public override void ReportSucceded(string id)
        {
            id = id.Substring((Application.identifier + ".").Length);
            SaveManager.Current.SetAchievementShown((AchievementType)Enum.Parse(typeof(AchievementType), id), true);
        }
    }
}
