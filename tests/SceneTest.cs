/*
 * Base for the scene tests: the constructor resets process-wide state before the first Start, so
 * Start can reload the program any number of times within a test, and helpers spawn prefabs, step
 * frames and count log text. Tests share the static engine, the console writer and environment
 * variables, which is why parallel runs are turned off.
 */
using System;
using System.IO;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program in the example's scene 0, with its own save folder, an empty
// cloud, seeded randomness and the console captured.
public abstract class SceneTest
{
    protected readonly StringWriter log = new StringWriter();
    protected GameManager gameManager;

    protected SceneTest()
    {
        Console.SetOut(log);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("GPGS_SIGN_IN_FAILS", null);
        UnityEngine.Random.InitState(1);
        Start();
        Open((cloud, game) => cloud.Delete(game));
    }

    // A new start of the program.
    protected void Start()
    {
        Engine.Reset();
        Engine.scenes[0] = Scene0.Build;
        SceneManager.LoadScene(0);
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    protected static void Open(Action<ISavedGameClient, ISavedGameMetadata> use)
    {
        ISavedGameClient cloud = PlayGamesPlatform.Instance.SavedGame;
        cloud.OpenWithAutomaticConflictResolution("LabEscapeSave", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => use(cloud, game));
    }

    protected static T Spawn<T>(GameObject prefab, float x, float y)
    {
        return GameObject.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity).GetComponent<T>();
    }

    protected static void RunUntil(Func<bool> done)
    {
        // Gives up silently after 1000 frames, 20 s, leaving the caller's asserts to fail.
        for (int i = 0; i < 1000 && !done(); i++) Engine.Run(0.02f);
    }

    protected int Count(string text)
    {
        // Splitting on the whole text gives one more piece than there are non-overlapping
        // occurrences.
        return log.ToString().Split(text).Length - 1;
    }
}
