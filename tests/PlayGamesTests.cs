/*
 * Drives the Play Games sign-in, cloud save and load, leaderboard posting and play-time counting
 * through the scene's GPGSManager, checking results in the platform's cloud slot, its score list
 * and the captured log. The cloud slot is read back through the base class's Open, whose callbacks
 * must have run before it returns for the read value to be seen. Start is called again where a
 * test needs a new program start over the same save folder and cloud.
 */
using System;
using System.IO;
using System.Text;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class PlayGamesTests : SceneTest
{
    static string CloudText()
    {
        string text = null;
        // text is filled inside the callback and stays null if it has not run by the time Open
        // returns.
        Open((cloud, game) => cloud.ReadBinaryData(game, (status, data) => text = Encoding.ASCII.GetString(data)));
        return text;
    }

    [Fact]
    public void Sign_in_at_start_loads_the_picked_cloud_save_under_100_seconds_and_logs_a_failure()
    {
        Engine.Run(0.02f);
        Assert.True(GPGSManager.Instance.isLogin);
        DataManager.Instance.gateLevel = 4;
        GPGSManager.Instance.SaveCloud();
        // The new start signs in at its first frame and loads the cloud save, so the level 4 saved
        // above comes back.
        Start();
        Engine.Run(0.02f);
        Assert.Equal(4, DataManager.Instance.gateLevel);
        // This variable makes the next sign-in fail; the base constructor clears it for each test.
        Environment.SetEnvironmentVariable("GPGS_SIGN_IN_FAILS", "1");
        Start();
        Engine.Run(0.02f);
        Assert.False(GPGSManager.Instance.isLogin);
        Assert.Contains("Login Fail", log.ToString());
    }

    [Fact]
    public void Unreadable_local_save_sets_errorOccur_until_the_picker_opens()
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "save.txt"), "not a save");
        Start();
        // The unreadable save.txt sets errorOccur during Start, and the first frame clears it.
        Assert.True(SaveAndLoad.errorOccur);
        Engine.Run(0.02f);
        Assert.False(SaveAndLoad.errorOccur);
    }

    [Fact]
    public void Cloud_save_commits_the_save_string_by_button_and_by_timer_after_20_minutes_when_signed_in()
    {
        Engine.Run(0.02f);
        DataManager.Instance.farthestDistance = 42f;
        GPGSManager.Instance.SaveCloud();
        Assert.Equal(SaveAndLoad.Instance.GetSaveString(), CloudText());
        Open((cloud, game) =>
        {
            Assert.StartsWith("Saved Game at ", game.Description);
            Assert.Equal(TimeSpan.FromSeconds(DataManager.Instance.sumOfPlayTime), game.TotalTimePlayed);
        });
        DataManager.Instance.farthestDistance = 43f;
        Engine.Run(27f);
        // 27 s of play leave the cloud at 42, since the timer has not saved; setting sumOfPlayTime
        // to 1201, just over 20 minutes, brings 43 within the next 27 s.
        Assert.EndsWith(",42", CloudText());
        DataManager.Instance.sumOfPlayTime = 1201f;
        Engine.Run(27f);
        Assert.EndsWith(",43", CloudText());
        DataManager.Instance.farthestDistance = 44f;
        ((PlayGamesPlatform)Social.Active).SignOut();
        GPGSManager.Instance.SaveCloud();
        // After SignOut, SaveCloud signs in again yet writes nothing, and with isLogin false it
        // writes nothing either: the cloud still ends in 43, not 44.
        Assert.True(Social.localUser.authenticated);
        GPGSManager.Instance.isLogin = false;
        GPGSManager.Instance.SaveCloud();
        Assert.EndsWith(",43", CloudText());
    }

    [Fact]
    public void Cloud_load_reloads_the_scene_exits_two_seconds_later_and_the_next_start_has_the_data()
    {
        Engine.Run(0.02f);
        DataManager.Instance.sumOfPlayTime = 500f;
        DataManager.Instance.gateLevel = 7;
        GPGSManager.Instance.SaveCloud();
        DataManager.Instance.gateLevel = 0;
        Time.timeScale = 0f;
        GPGSManager.Instance.LoadCloud();
        // LoadCloud applies level 7 at once and reloads the scene, so a new GameManager exists;
        // quit comes between 1.9 and 2.1 s even at timeScale 0.
        Assert.Equal(7, DataManager.Instance.gateLevel);
        Assert.NotSame(gameManager, GameObject.Find("GameManager").GetComponent<GameManager>());
        Engine.Run(1.9f);
        Assert.False(Engine.quit);
        Engine.Run(0.2f);
        Assert.True(Engine.quit);
        Start();
        Assert.Equal(7, DataManager.Instance.gateLevel);
    }

    [Fact]
    public void Leaderboard_gets_the_whole_farthest_distance_unless_it_looks_cheated_and_signs_in_first()
    {
        Engine.Run(0.02f);
        PlayGamesPlatform.Instance.scores.Clear();
        DataManager.Instance.farthestDistance = 4999.7f;
        GPGSManager.Instance.PostRankScoreToLeaderBoard();
        DataManager.Instance.farthestDistance = 5001f;
        GPGSManager.Instance.PostRankScoreToLeaderBoard();
        DataManager.Instance.sumOfPlayTime = 60f * 60f * 3f;
        GPGSManager.Instance.PostRankScoreToLeaderBoard();
        // 4999.7 posts as 4999, truncated rather than rounded; of the two calls with 5001 only one
        // posts, and each post shows the leaderboard.
        Assert.Equal(new[] { ("YOUR_LEADERBOARD_ID", 4999L), ("YOUR_LEADERBOARD_ID", 5001L) }, PlayGamesPlatform.Instance.scores);
        Assert.Equal(2, Count("leaderboard shown: YOUR_LEADERBOARD_ID"));
        GPGSManager.Instance.isLogin = false;
        GPGSManager.Instance.PostRankScoreToLeaderBoard();
        Assert.True(GPGSManager.Instance.isLogin);
    }

    [Fact]
    public void Play_time_grows_one_a_real_second_while_paused_too()
    {
        Engine.Run(0.02f);
        float start = DataManager.Instance.sumOfPlayTime;
        Time.timeScale = 0f;
        Engine.Run(3.5f);
        // With timeScale 0, 3.5 s add exactly 3: play time counts whole seconds.
        Assert.Equal(start + 3f, DataManager.Instance.sumOfPlayTime);
    }
}
