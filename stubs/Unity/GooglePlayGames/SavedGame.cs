// Stands in for the Google Play Games saved-game client: each saved game's bytes stay in a file under Application.persistentDataPath.
using System;
using System.IO;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success }
    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public class SavedGameMetadataUpdate
    {
        internal string description;
        internal TimeSpan playedTime;

        public class Builder
        {
            readonly SavedGameMetadataUpdate _update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedDescription(string description)
            {
                _update.description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
            {
                _update.playedTime = playedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { description = _update.description, playedTime = _update.playedTime };
            }
        }
    }

    class SavedGameMetadata : ISavedGameMetadata
    {
        internal string filename;
        internal string description;
        internal TimeSpan playedTime;
    }

    // One device, so there is never a conflict to resolve; a game not saved yet reads as no bytes.
    class SavedGameClient : ISavedGameClient
    {
        static string PathOf(ISavedGameMetadata metadata)
        {
            return Path.Combine(PlayGamesPlatform.Folder, ((SavedGameMetadata)metadata).filename + ".sav");
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // Always reports success without touching storage and ignores the data source and
            // strategy, while the plugin can report failures.
            callback(SavedGameRequestStatus.Success, new SavedGameMetadata { filename = filename });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string path = PathOf(metadata);
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Directory.CreateDirectory(PlayGamesPlatform.Folder);
            File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
            SavedGameMetadata game = (SavedGameMetadata)metadata;
            // Description and played time stay only on this metadata object and are not written to
            // disk, unlike the plugin, which stores them with the saved game.
            game.description = updateForMetadata.description;
            game.playedTime = updateForMetadata.playedTime;
            callback(SavedGameRequestStatus.Success, game);
        }
    }
}
