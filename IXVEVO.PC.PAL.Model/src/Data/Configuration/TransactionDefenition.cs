/*
 * Holds a serializable transaction definition whose identifier is stored as a string but read and
 * written as a Guid, plus a list of action definitions that only grows through the add methods.
 * Equality and hashing use the string id, application name and name, so two instances with
 * different actions or actions strings still compare equal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Attributes;

namespace IXVEVO.PC.PAL.Model.Data.Configuration
{
    [DataContract]
    public class TransactionDefenition : IEquatable<TransactionDefenition>
    {
        /// <summary>
        /// The setter stores the Guid in "N" format, which is 32 hex digits with no hyphens. The
        /// getter parses stringId again on each read and throws if it is null or not in a Guid
        /// format.
        /// </summary>
        public Guid Id { get { return new Guid(stringId); } set { stringId = value.ToString("N");} }

        [DataMember]
        [DataFieldName("TransactionId")]
        public string stringId { get; set; }

        [DataMember]
        [DataFieldName("TransactionName")]
        public string Name { get; set; }

        [DataFieldName("ApplicationName")]
        [DataMember]
        public string ApplicationName { get; set; }

        [DataFieldName("Actions")]
        [DataMember]
        public string actionsString { get; set; }

        [DataMember] 
        private List<ActionDefenition> _actions = new List<ActionDefenition>();
        /// <summary>
        /// Returns the live list rather than a copy, so enumerators see actions added later.
        /// </summary>
        public IEnumerable<ActionDefenition> Actions
        {
            get
            {
                return _actions;
            }
        }

        /// <summary>
        /// Appends in the order given and keeps duplicates.
        /// </summary>
        public void AddActions(IEnumerable<ActionDefenition> actions)
        {
            _actions.AddRange(actions);
        }

        public void AddAction(ActionDefenition action)
        {
            _actions.Add(action);
        }
        public bool Equals(TransactionDefenition other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return EqualsInternal(other);
        }

        public override bool Equals(object obj)
        {
            TransactionDefenition transactionDefenition = obj as TransactionDefenition;

            if (ReferenceEquals(null, transactionDefenition))
            {
                return false;
            }
            return ReferenceEquals(this, obj) ? true : EqualsInternal(transactionDefenition);
        }

        /// <summary>
        /// Static object.Equals treats two null strings as equal and compares non-null strings
        /// ordinally and case-sensitively.
        /// </summary>
        private bool EqualsInternal(TransactionDefenition other)
        {
            return Equals(other.stringId, stringId) && Equals(other.ApplicationName, ApplicationName) && Equals(other.Name, Name);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                
                // Each field is multiplied by 397 and XORed in, with null counting as 0. This uses
                // the same three fields as EqualsInternal, so equal objects get equal hashes.
                int hashCode = (stringId != null ? stringId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ApplicationName != null ? ApplicationName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
