using System;
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.Collaborations
{
    /// <summary>
    /// Represents the Collaborations found in the REST.
    /// </summary>
    public interface ICollaboration : INamedEntity
    {
        /// <summary>
        /// Nullable; null means the collaboration has no parent.
        /// </summary>
        int? ParentID
        {
            get;
            set;
        }

        DateTime? CreationDate
        {
            get;
            set;
        }

        string CreatedBy
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Held as free text; the values presumably match the CollaborationType names, though the
        /// contract does not enforce it.
        /// </summary>
        string Type
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Kinds of collaboration entries; FOLDER entries are created by CreateFolder and USER_LIKE
    /// entries relate to CreateNotificationLike.
    /// </summary>
    public enum CollaborationType
    {
        USER,
        GENERAL,
        PAL_PUBLISH_STATE,
        TRENDING_PUBLISH_STATE,
        USER_LIKE,
        FOLDER
    }

    /// <summary>
    /// Collaboration operations; besides the notification helpers it inherits CRUD, command,
    /// versioning and locking contracts.
    /// </summary>
    public interface ICollaborationBL : IEntityBL<ICollaboration>,
                                        ICommandBL,
                                        IVersionedEntityBL,
                                        ILockableEntityBL<ICollaboration>
    {
        /// <summary>
        /// Creates a general notification collaboration for the user.
        /// Pass empty string to create a notification for the actor 
        /// </summary>
        /// <param name="entityId">
        /// </param>
        /// <param name="notification">
        /// </param>
        /// <param name="collaborationType">
        /// </param>
        void CreateNotification(string entityId, string notification, CollaborationType collaborationType);

        /// <summary>
        /// Creates a user notification with the specified parameters.
        /// </summary>
        /// <param name="notification">
        /// The text of the notification.
        /// </param>
        /// <param name="parentId">
        /// The id of the PAL that the notification comes from.
        /// </param>
        void CreateUserNotification(string notification, string createdBy, int? parentId);

        /// <summary>
        /// Creates anotification for the owner of the PAL that the current user just liked 
        /// </summary>
        /// <param name="parentId"></param>
        void CreateNotificationLike(string createdBy, int parentId);

        /// <summary>
        /// Gets the notifications for the current user.
        /// </summary>
        /// <returns>
        /// Returns a list that contains the notifications for the current user.
        /// </returns>
        IList<ICollaboration> GetCollaborationDocuments();

        /// <summary>
        /// Creates folder that will contain documents
        /// </summary>
        /// <param name="name">Fdoler name</param>
        /// <param name="parentId">Parent folder id</param>
        /// <param name="createdBy">Folder owner</param>
        void CreateFolder(string name, int parentId, string createdBy);
    }
}
