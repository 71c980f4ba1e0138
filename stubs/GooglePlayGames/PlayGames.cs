// Stand-in for the Google Play Games plugin (not the service): sign-in that succeeds unless the
// GPGS_SIGN_IN_FAILS setting is set, reported scores kept in memory, and one saved-game client
// that keeps the games in memory for as long as the program runs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private readonly LocalUser user = new LocalUser();
        private readonly ISavedGameClient savedGames = new InMemorySavedGameClient();
        // The scores reported while signed in, in order.
        public readonly List<(string board, long score)> scores = new List<(string, long)>();

        public static PlayGamesPlatform Instance { get { return instance; } }

        // Only the first call makes the instance; later ones change nothing.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform();
        }

        public static void Activate() { Social.Active = instance; }

        public ILocalUser localUser { get { return user; } }

        public ISavedGameClient SavedGame { get { return savedGames; } }

        public void SignOut() { user.authenticated = false; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) scores.Add((board, score));
            // Calls back at once, inside ReportScore, whereas the real plugin answers after its
            // request to the service completes.
            callback(user.authenticated);
        }

        /// <summary>
        /// Only logs the id; the real plugin opens the leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId) { Debug.Log("leaderboard shown: " + leaderboardId); }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                // Decides sign-in from the setting alone and shows nothing, whereas the real
                // plugin runs its sign-in flow with the service.
                authenticated = Environment.GetEnvironmentVariable("GPGS_SIGN_IN_FAILS") == null;
                callback(authenticated);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    // Saved games are always on here.
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success }

    public enum SelectUIStatus { SavedGameSelected, UserClosedUI }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public class SavedGameMetadataUpdate
    {
        internal TimeSpan? playedTime;
        internal string description;

        public class Builder
        {
            private readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime) { update.playedTime = playedTime; return this; }
            public Builder WithUpdatedDescription(string description) { update.description = description; return this; }
            public SavedGameMetadataUpdate Build() { return update; }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
        void Delete(ISavedGameMetadata metadata);
    }

    // Games by file name; a game opened under a new name is stored at its first commit.
    public class InMemorySavedGameClient : ISavedGameClient
    {
        private readonly Dictionary<string, Game> games = new Dictionary<string, Game>();

        private class Game : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string Description { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
            public byte[] data = new byte[0];
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Game game;
            if (!games.TryGetValue(filename, out game)) game = new Game { Filename = filename };
            callback(SavedGameRequestStatus.Success, game);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Game game = (Game)metadata;
            game.Description = updateForMetadata.description ?? game.Description;
            game.TotalTimePlayed = updateForMetadata.playedTime ?? game.TotalTimePlayed;
            game.data = updatedBinaryData;
            games[game.Filename] = game;
            callback(SavedGameRequestStatus.Success, game);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            completedCallback(SavedGameRequestStatus.Success, ((Game)metadata).data);
        }

        // Answers with the first stored game, or that the player closed it when there is none.
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            Game game = games.Values.FirstOrDefault();
            callback(game == null ? SelectUIStatus.UserClosedUI : SelectUIStatus.SavedGameSelected, game);
        }

        public void Delete(ISavedGameMetadata metadata) { games.Remove(metadata.Filename); }
    }
}
