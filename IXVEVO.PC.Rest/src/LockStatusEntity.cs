/*
 * Maps the LockStatus XML element to a class that holds the lock state and the user who holds the
 * lock.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// The lock state of an entity: &lt;LockStatus&gt;&lt;LockStatus&gt;LOCKED_BY_ME&lt;/LockStatus&gt;&lt;LockUser&gt;..&lt;/LockUser&gt;&lt;/LockStatus&gt;.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot("LockStatus", Namespace = "", IsNullable = false)]
    public class LockStatusEntity
    {
        /// <summary>
        /// The inner element has the same name as the root, LockStatus, and is read as a
        /// LockStatusEntityLockStatus.
        /// </summary>
        public LockStatusEntityLockStatus LockStatus { get; set; }

        public string LockUser { get; set; }
    }
}
