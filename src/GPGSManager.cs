/*
 * Keeps one scene-persistent Google Play Games object that signs the player in, counts play time
 * and moves save data to and from the cloud. Saving and loading both open the same named save
 * through Play Games. Each path passes its own callback, which sets isSaving before
 * SavedGameOpened decides whether to commit or read. A completed load applies the save string,
 * reloads the first scene and then exits the game two seconds later. The object also saves on a
 * timer once enough play time has built up, and it posts the farthest distance to a leaderboard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Text;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SceneManagement;

public class GPGSManager : MonoBehaviour {

    /// <summary>
    /// Set only by the authentication callback in LoginGPGS; it gates saving, loading and
    /// leaderboard posts.
    /// </summary>
    public bool isLogin;
    private bool isSaving;

    private static GPGSManager instance;
    public static GPGSManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // The first instance survives scene loads; later copies destroy their own GameObject.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else
        {
            DestroyObject(gameObject);
        }


        // Saved-games support must be enabled in this config before activation, or the SavedGame
        // client calls would have no saved-game access.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
           // enables saving game progress.
           .EnableSavedGames()
            .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }
    private void Start()
    {
        LoginGPGS();
        StartCoroutine(SaveCloudDataByTimer(20f));
        StartCoroutine(CalculateSumOfPlayTime());
    }

    /// <summary>
    /// The timer counts real seconds, so the default interval of 20 means a save attempt about
    /// every 21 seconds, plus the 5-second waits.
    /// </summary>
    private IEnumerator SaveCloudDataByTimer(float interval)
    {
        yield return new WaitForSeconds(5f);
        float timer = 0f;

        while (true)
        {
            if (timer > interval)
            {
                // only check  over 20 minutes
                if (isLogin && DataManager.Instance.sumOfPlayTime > 60f*20f)
                {
                    SaveCloud();
                }

                timer = 0f;
                // This wait uses scaled time, so the loop stalls while Time.timeScale is 0.
                yield return new WaitForSeconds(5f);
            }
            timer++;
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    public void SaveCloud()
    {
        if (isLogin)
        {
            if (Social.localUser.authenticated)
            {
                // SavedGameOpened reads this flag to decide between commit and read; each callback
                // sets it, so a pending save or load keeps its own mode.
                ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("LabEscapeSave", DataSource.ReadCacheOrNetwork,
                 ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => { isSaving = true; SavedGameOpened(status, game); });
            }
            else
            {
                // A player who is still flagged as logged in but no longer authenticated is sent
                // through sign-in again, and nothing is saved on this call.
                LoginGPGS();
                Debug.Log("cloud error, save locally");
            }
        }
        
    }

    public void LoadCloud()
    {
        if (isLogin && Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("LabEscapeSave", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => { isSaving = false; SavedGameOpened(status, game); });
        }
        else
        {

        }
    }

    #region Save and Load Cloud Game Data
    // Callback when Open Saved Game
    public void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (isSaving)
            {
                // The save string is encoded as ASCII, and SavedGameLoaded decodes it the same
                // way, so the two must stay matched.
                byte[] savedData = Encoding.ASCII.GetBytes(SaveAndLoad.Instance.GetSaveString());

                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                // The played time written here is what the UseLongestPlaytime conflict strategy
                // compares when versions diverge.
                builder = builder
                    .WithUpdatedPlayedTime(TimeSpan.FromSeconds(DataManager.Instance.sumOfPlayTime))
                    .WithUpdatedDescription(("Saved Game at " + DateTime.Now));

                SavedGameMetadataUpdate updatedMetadata = builder.Build();
                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, savedData, SavedGameWritten);
            }
            else
            {
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, SavedGameLoaded);
            }
        }
        else
        {
            Debug.Log("Error");
        }
    }

    // Callback for when reading the saved game is complete
    public void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // Load local save data, cloud save data
            SaveAndLoad.Instance.LoadFromString(Encoding.ASCII.GetString(data));

            // very ugly way.. but... 
            if(Time.timeScale == 0)
            {
                Time.timeScale = 1f;
            }
            // DontDestroyOnLoad keeps this object alive through the scene reload, so the pending
            // Invoke still runs.
            SceneManager.LoadScene(0);
            Invoke("ExitGameByCloudLoad",2f);
        }
        else
        {
            Debug.Log("Error reading game");
        }
    }

    private void ExitGameByCloudLoad()
    {
        SaveAndLoad.Instance.ExitGame();
    }


    // Callback for when writing the file is complete
    public void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            
        }
        else
        {
            Debug.Log("Error Writing game");
        }
    }
    #endregion


    // show saved data list - in google play game save cloud
    public void ShowSelectUI() {
        // Shows up to 5 saves, allows deletion and blocks creating a new save from this UI.
        uint maxNumToDisplay = 5;
        bool allowCreateNew = false;
        bool allowDelete = true;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ShowSelectSavedGameUI("Select saved game",
            maxNumToDisplay,
            allowCreateNew,
            allowDelete,
            OnSavedGameSelected);
    }

    // If a saved game is selected, load cloud
    public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game) {
        // The selected metadata is not used; LoadCloud always opens the fixed save name.
        if (status == SelectUIStatus.SavedGameSelected) {
            
            LoadCloud();
        }
        else {
        }
    }

    // login success - sign in google play 
    public void LoginGPGS()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                isLogin = true;
                // if save file created error -> load cloud
                if (SaveAndLoad.errorOccur || DataManager.Instance.sumOfPlayTime < 100f)
                {
                    ShowSelectUI();
                    SaveAndLoad.errorOccur = false;
                }
            }
            else
            {
                isLogin = false;
                Debug.Log("Login Fail");
            }
        });
    }

    // post rank score to leader board
    public void PostRankScoreToLeaderBoard()
    {
        if (isLogin)
        {
            // cheating check 
            if (DataManager.Instance.sumOfPlayTime < 60f * 60f * 3f && DataManager.Instance.farthestDistance > 5000f)
            {
                return;
            }

            // The cast to long drops the fraction, so 5123.9 is posted as 5123.
            Social.ReportScore((long)DataManager.Instance.farthestDistance, "YOUR_LEADERBOARD_ID", (bool success) =>
            {
                if (success)
                {
                    PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
                }
            });
        }
        else
        {
            // Without a login, this call only starts sign-in; the score is not posted.
            LoginGPGS();
        }
    }

    // calculate sum of play time
    private IEnumerator CalculateSumOfPlayTime()
    {
        while (true)
        {
            // Counts in real seconds, so time spent paused is counted too.
            DataManager.Instance.sumOfPlayTime += 1f;
            yield return new WaitForSecondsRealtime(1f);
        }
    }
}
