/*
 * Each constructor passes its arguments unchanged to the BaseSecurityContext constructor of the
 * same shape. The class adds no members, so everything it holds is set by the base class.
 */
using System.Collections.Generic;

namespace IXVEVO.PC.Security.Context
{
    /// <summary>
    /// A security context that only holds its SecurityContextData (user, customer, roles, groups,
    /// attributes); it carries no token.
    /// </summary>
    public class DataOnlySecurityContext : BaseSecurityContext
    {
        public DataOnlySecurityContext(string userName) : base(userName)
        {
        }

        public DataOnlySecurityContext(string userName, string customer) : base(userName, customer)
        {
        }

        /// <summary>
        /// The overloads differ only in which of customer, roles, groups and attributes they pass
        /// on. Any value that is not passed is whatever the matching base constructor sets.
        /// </summary>
        public DataOnlySecurityContext(string userName, string[] roles, string[] groups)
            : base(userName, roles, groups)
        {
        }

        public DataOnlySecurityContext(string userName, string[] roles, string[] groups, Dictionary<string, string> attributes)
            : base(userName, roles, groups, attributes)
        {
        }

        public DataOnlySecurityContext(string userName, string customer, string[] roles, string[] groups)
            : base(userName, customer, roles, groups)
        {
        }

        public DataOnlySecurityContext(string userName, string customer, string[] roles, string[] groups, Dictionary<string, string> attributes)
            : base(userName, customer, roles, groups, attributes)
        {
        }
    }
}
