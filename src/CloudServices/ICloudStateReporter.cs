using System;
using System.Threading.Tasks;

namespace Sync.JALTALOR.CloudServices
{
    public enum DocumentType
    {
        CloudDoc,
        TreeVaultDoc
    }

    /// <summary>
    /// Interface is supposed to keep updated reference to active 
    /// documents stored on the cloud server
    /// </summary>
    public interface ICloudStateReporter : IDisposable
    {
        event EventHandler<bool> SubscriptionChanged;
        event EventHandler<bool> ProfileChanged;
        event EventHandler UserChanged;
        /// <summary>
        /// True for deleted notes, false for created or updated ones, with the ids of the notes.
        /// </summary>
        event EventHandler<(bool deleted, string[] notes)> StickyNoteChanged;
        event EventHandler ConnectedToServer;
        event EventHandler DisconnectedFromServer;
        /// <summary>
        /// Timer-driven counterparts of the push events, kept separate so listeners can tell a
        /// periodic refresh from a server notification.
        /// </summary>
        event EventHandler StickyNoteUpdateByTimer;
        event EventHandler DocumentSharingInfoUpdated;
        event EventHandler DocumentSharingInfoUpdatedByTimer;

        /// <summary>
        /// documentId - HomePersonId
        /// </summary>
        Task ConnectAsync(string usedId, string documentId = null);
        Task DisconnectAsync();
        Task UpdateSubscribeOnUserDataAsync(string userId);
        Task UpdateSubscribeOnDocumentDataAsync(string documentId);

        bool IsOnline { get; }
    }
}
