/*
 * Holds the scene parts of one world: building sites, generic state objects, spawned dinos, tap
 * feedback, the asteroid and audio ranges. Start builds a pool of tap particle systems and calls
 * Setup, which records default audio ranges and the distinct terrain types. Tap sends one tap on
 * to the effects, the incremental click count, the top bar, every dino and every built building.
 * Spawn and prestige methods route work to the sites by type name. The audio range methods apply a
 * range, or restore the recorded defaults, on buildings, generic objects and this world's own
 * sources.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBehaviour : MonoBehaviour
{
    public Housing Housing;
    public SphereGrid Grid;

    public float Radius = 50;

    public GameObject Asteroid;
    public GameObject AsteroidPromptCamera;

    public float ZoomOutOffset;
    public float ZoomInOffset = 27;

    public List<DinoBehaviour> Dinos = new List<DinoBehaviour>();

    public BuildingSite[] BuildingSites;
    public GenericStateWorldObject[] genericStateWorldObjects;

    public Transform DinoParent;
    public ParticleSystem TapParticles;
    public Animator TapAnimator;
    public AudioEvent TapAudio;

    public Transform FirstDinoPosition;

    public World World;

    public UnityEngine.Playables.PlayableDirector AgeTransition;
    public UnityEngine.Playables.PlayableDirector AsteroidSequence;

    /// <summary>
    /// A small ring of particle systems, so a new tap can start a burst while the previous one is
    /// still playing.
    /// </summary>
    private ParticleSystem[] TapParticlesPool;
    private int nextTapParticles = 0;

    private void Start()
    {
        if (TapParticles != null)
        {
            // Two entries: the original plus one clone of its parent object, placed under the same
            // grandparent so each entry's parent can be moved on its own.
            TapParticlesPool = new ParticleSystem[2];
            TapParticlesPool[0] = TapParticles;
            for (int i = 1; i < TapParticlesPool.Length; ++i)
            {
                TapParticlesPool[i] = Instantiate(
                        TapParticles.transform.parent.gameObject, 
                        TapParticles.transform.parent.position,
                        TapParticles.transform.parent.rotation,
                        TapParticles.transform.parent.parent)
                    .GetComponentInChildren<ParticleSystem>();
            }
        }

        // An empty array lets the loops over generic objects run zero times instead of failing on
        // null.
        if (genericStateWorldObjects == null)
        {
            genericStateWorldObjects = new GenericStateWorldObject[0];
        }

        // SetAudioSourceRange may have run Setup already; running it again would record the
        // changed ranges as the defaults.
        if (audioSourceDefaultMinMaxDistance == null)
        {
            Setup();
        }
    }

    public AudioSource[] audioSources;
    /// <summary>
    /// Null means the defaults are not recorded yet; Setup runs on the first of Start,
    /// ResetAudioSourceRanges or SetAudioSourceRange.
    /// </summary>
    private Vector2[] audioSourceDefaultMinMaxDistance;
    private void Setup()
    {
        if (audioSources == null)
        {
            audioSources = new AudioSource[0];
        }
        audioSourceDefaultMinMaxDistance = new Vector2[audioSources.Length];

        for (int i = 0; i < audioSources.Length; i++)
        {
            audioSourceDefaultMinMaxDistance[i] = new Vector2(audioSources[i].minDistance, audioSources[i].maxDistance);
        }

        // HasTerrain relies on this, so it needs Setup to have run first.
        FindTerrainTypes();
    }

    SphereGrid.TerrainType[] m_TerrainTypes;
    private void FindTerrainTypes()
    {
        // Collects each terrain once, in first-seen order; cells with terrains A, B, A, C give [A,
        // B, C].
        List<SphereGrid.TerrainType> terrains = new List<SphereGrid.TerrainType>();

        for (int i = 0; i < Grid.Cells.Length; ++i)
        {
            SphereGrid.TerrainType terrain = Grid.Cells[i].terrain;

            if (terrains.Contains(terrain) == false)
            {
                terrains.Add(terrain);
            }
        }

        m_TerrainTypes = terrains.ToArray();
    }

    /// <summary>
    /// Linear scan over the distinct terrains found by FindTerrainTypes.
    /// </summary>
    public bool HasTerrain(SphereGrid.TerrainType terrain)
    {
        for (int i = 0; i < m_TerrainTypes.Length; ++i)
        {
            if (m_TerrainTypes[i] == terrain)
            {
                return true;
            }
        }
        return false;
    }

    public DinoBehaviour SpawnDino(string name, Vector3 pos)
    {
        GameObject prefab = Game.Instance.FindDinoPrefab(name);
        // A missing prefab is logged and returns null, so callers must handle a null dino.
        if (prefab == null)
        {
            Debug.LogError("Dino prefab not found: " + name);
            return null;
        }

        return SpawnDino(prefab, pos);
    }

    public DinoBehaviour SpawnDino(GameObject prefab, Vector3 pos)
    {
        GameObject dinoObject = Instantiate(prefab);
        dinoObject.transform.parent = DinoParent;

        DinoBehaviour dino = dinoObject.GetComponent<DinoBehaviour>();
        dino.SpherePosition = pos;
        dino.Activate(this);

        // Listing the dino lets Tap reach it and PrestigeClear destroy it.
        Dinos.Add(dino);

        return dino;
    }

    public void Tap(Vector3 point)
    {
        // Taps are ignored until Game exists and reports ready.
        if (!Game.HasInstance() || !Game.Instance.Ready)
        {
            return;
        }

        if (TapParticles != null)
        {
            TapParticlesPool[nextTapParticles].transform.parent.position = point;
            // The effect's parent is moved to the tap point and rotated from the direction -point,
            // which runs from the point toward the world origin.
            TapParticlesPool[nextTapParticles].transform.parent.localRotation = Quaternion.LookRotation(-point, Vector3.up);
            TapParticlesPool[nextTapParticles].Play();

            // With two entries the index cycles 0, 1, 0, 1 across taps.
            nextTapParticles = (nextTapParticles + 1) % TapParticlesPool.Length;
        }

        if (TapAudio != null)
        {
            TapAudio.Play(AudioManager.GetSource(gameObject));
        }

        if (TapAnimator != null)
        {
            TapAnimator.SetTrigger("shake");
        }

        Game.Instance.Incremental.Click();
        Gui.Views.TopBar.RegisterTap();

        for (int i = 0; i < Dinos.Count; ++i)
        {
            Dinos[i].Tap();
        }

        // Iterates the current world's sites and skips sites with no building, since a missing or
        // destroyed behaviour tests false.
        for (int i = 0; i < Game.Instance.World.BuildingSites.Length; ++i)
        {
            var buildingSite = Game.Instance.World.BuildingSites[i];

            if (buildingSite.BuildingBehaviour)
            {
                buildingSite.BuildingBehaviour.TapWorld();
            }
        }
    }

    public void SpawnBuildingInstant(string buildingTypeName)
    {
        for (int i = 0; i < BuildingSites.Length; ++i)
        {
            // Every site whose type matches spawns; no match does nothing.
            if (BuildingSites[i].BuildingType == buildingTypeName)
            {
                BuildingSites[i].SpawnInstant();
            }
        }
    }

    public void SpawnBuilding(string buildingTypeName)
    {
        for (int i = 0; i < BuildingSites.Length; ++i)
        {
            if (BuildingSites[i].BuildingType == buildingTypeName)
            {
                BuildingSites[i].Spawn();
            }
        }
    }

    public void ShowAsteroid() {
        Asteroid.SetActive(true);
    }

    public void HideAsteroid() {
        Asteroid.SetActive(false);
    }

    public void PrestigeClear()
    {
        // Destroy is deferred, but the list is emptied at once so no later tap reaches a dying
        // dino.
        foreach (DinoBehaviour dino in Dinos)
        {
            Destroy(dino.gameObject);
        }
        Dinos.Clear();

        foreach (BuildingSite buildingSite in BuildingSites)
        {
            buildingSite.Clear();
        }

        foreach(GenericStateWorldObject genericObject in genericStateWorldObjects)
        {
            // Refreshing lets each generic object fetch its state again and update its panel and
            // content after the prestige.
            genericObject.UpdateState();
        }
    }

    public void ResetAudioSourceRanges()
    {
        if (audioSourceDefaultMinMaxDistance == null)
        {
            // Setup runs before anything changes, so the defaults are recorded before any custom
            // range is applied.
            Setup();
        }

        for (int i = 0; i < BuildingSites.Length; ++i)
        {
            var buildingSite = BuildingSites[i];

            if (buildingSite.BuildingBehaviour)
            {
                buildingSite.BuildingBehaviour.ResetAudioSourceRange();
            }
        }

        for (int i = 0; i < genericStateWorldObjects.Length; ++i)
        {
            var genericObject = genericStateWorldObjects[i];

            if (genericObject.genericBehaviour)
            {
                genericObject.genericBehaviour.ResetAudioSourceRange();
            }
        }

        for (int i = 0; i < audioSources.Length; ++i)
        {
            var source = audioSources[i];
            // Defaults line up by index with audioSources, since Setup sized and filled them from
            // that same array.
            var defaults = audioSourceDefaultMinMaxDistance[i];
            source.minDistance = defaults.x;
            source.maxDistance = defaults.y;
        }
    }

    public void SetAudioSourceRange(float min, float max)
    {
        if (audioSourceDefaultMinMaxDistance == null)
        {
            // Recording defaults before the new range is applied keeps later resets correct; Start
            // then skips Setup.
            Setup();
        }

        for (int i = 0; i < BuildingSites.Length; ++i)
        {
            var buildingSite = BuildingSites[i];

            if (buildingSite.BuildingBehaviour)
            {
                buildingSite.BuildingBehaviour.SetAudioSourceRange(min, max);
            }
        }

        for (int i = 0; i < genericStateWorldObjects.Length; ++i)
        {
            var genericObject = genericStateWorldObjects[i];

            if (genericObject.genericBehaviour)
            {
                genericObject.genericBehaviour.SetAudioSourceRange(min, max);
            }
        }

        // Every own source gets the same min and max; ResetAudioSourceRanges restores the
        // per-source values.
        for (int i = 0; i < audioSources.Length; ++i)
        {
            var source = audioSources[i];
            source.minDistance = min;
            source.maxDistance = max;
        }
    }
}
