/*
 * A debug panel with buttons that reset the save, make a gift due, upload the save, run a long
 * simulation and restore the backup save. Reset, simulation and backup each save immediately and
 * quit, so the next launch starts from the changed state. The gift button only saves.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using Pomelo.Serialization;

public class SecretSettingsPanel : Panel
{
    public Button ResetButton;
    public Button CloseButton;
    public Button SimulateButton;
    public Button GetGiftButton;
    public Button UploadSaveGame;
    public Button LoadBackup;

    public override void Start()
    {
        base.Start();

        ResetButton.onClick.AddListener(() => {
            // PlayTime is read before ClearSaveGame and written back afterwards, so it survives
            // the reset.
            var playTime = SaveManager.Current.PlayTime;
            SaveManager.ClearSaveGame();
            SaveManager.Current.PlayTime = playTime;            
            SaveManager.Save(immediate: true);
            Application.Quit();
        });

        CloseButton.onClick.AddListener(() => Pop());

        GetGiftButton.onClick.AddListener(() =>
        {
            // MinValue puts the next gift time as early as possible, so it is already in the past.
            SaveManager.Current.NextGiftTime = System.DateTime.MinValue;
            SaveManager.Save(immediate: true);
        });

        UploadSaveGame.onClick.AddListener(() =>
        {
            // The layout is an int 1, then the play time truncated to an int, then the key-based
            // save data; the buffer is sent at its full 102,400-byte length however much of it the
            // data used.
            var s = new Serializer(saveBuffer);
            var ks = new KeyBasedSerializer(s);
            s.AddInt(1);
            s.AddInt((int)(SaveManager.Current.PlayTime));
            ks.Start();
            SaveManager.Current.Serialize(ks);
            ks.Finish();
            StartCoroutine(UploadBuffer(saveBuffer));
        });

        if (SimulateButton)
        {
            SimulateButton.onClick.AddListener(() =>
            {
                var playTime = SaveManager.Current.PlayTime;
                // The resource lists are reloaded before simulating, so the run uses freshly
                // loaded definitions.
                ResourceList<Tech, Techs>.Reload();
                ResourceList<Dino, Dinos>.Reload();
                ResourceList<BuildingType, BuildingTypes>.Reload();
                ResourceList<Age, Ages>.Reload();
                ResourceList<World, Worlds>.Reload();
                // Simulates 30 days at a multiplier of 8 with no reset values, then restores the
                // saved play time.
                IncrementalSimulator.Simulate(new IncrementalSimulator.Settings
                {
                    Multiplier = 8,
                    Duration = System.TimeSpan.FromDays(30),
                    resetValues = new double[0],
                });
                SaveManager.Current.PlayTime = playTime;
                SaveManager.Save(immediate: true);
                Application.Quit();
            });
        }

        // Checked only once, in Start; a backup written later does not enable the button until the
        // panel starts again.
        if (File.Exists(SaveManager.SaveGamePathBak))
        {
            LoadBackup.interactable = true;

            LoadBackup.onClick.AddListener(() =>
            {
                SaveManager.Current = SaveManager.GetBackup();
                SaveManager.Save(immediate: true);
                Application.Quit();
            });
        }
        else
        {
            LoadBackup.interactable = false;
        }
    }

    byte[] saveBuffer = new byte[100 * 1024];

    IEnumerator UploadBuffer(byte[] buffer)
    {
        UnityWebRequest www = UnityWebRequest.Put("http://savegames.example/savegames", buffer);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log("Upload complete!");
        }
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton()
    {
        Pop();
    }
}
