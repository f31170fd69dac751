using System;
using System.Collections.Generic;
using System.Text;

namespace IXVEVO.PC.Security.Context
{

    /// <summary>
    /// An ISecurityContext implementation which represent the Security Context information.
    /// After receiving valid Security Context information (usually in Token) this object represent it.
    /// </summary>
    /// <seealso cref="IXVEVO.PC.Security.Context.ISecurityContext" />
    public abstract class BaseSecurityContext : ISecurityContext
    {
        /// <summary>
        /// The actual Security Context information. This member should be set to a value with the call to the constructor.
        /// </summary>
        protected SecurityContextData _securityContextData;

        /// <summary>
        /// Constructor for the Base Security Context.
        /// This is the main constructor to build the Security Context information.
        /// performs all the steps described in the specification.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="customer"></param>
        /// <param name="roles"></param>
        /// <param name="groups"></param>
        /// <param name="attributes"></param>
        public BaseSecurityContext(string userName, string customer, string[] roles, string[] groups, Dictionary<string, string> attributes)
        {
            // The customer is always stored as the CUSTOMER attribute here, even when it is null
            // or empty, unlike the four-argument constructor.
            _securityContextData = new SecurityContextData(userName, roles, groups, attributes);
            // Added after the data object is built, so a CUSTOMER entry already present in
            // attributes is handled by AddAttribute's own rules.
            _securityContextData.AddAttribute("CUSTOMER", customer);
        }

        /// <summary>
        /// Constructor for the Base Security Context.
        /// performs all the steps described in the specification.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="roles"></param>
        /// <param name="groups"></param>
        /// <param name="attributes"></param>
        public BaseSecurityContext(string userName, string[] roles, string[] groups, Dictionary<string, string> attributes) : this()
        {
            // The empty data object created by this() is discarded and replaced here.
            _securityContextData = new SecurityContextData(userName, roles, groups, attributes);
        }

        /// <summary>
        /// Constructor for the Base Security Context.
        /// performs all the steps described in the specification.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="customer"></param>
        /// <param name="roles"></param>
        /// <param name="groups"></param>
        public BaseSecurityContext(string userName, string customer, string[] roles, string[] groups)
        {
            _securityContextData = new SecurityContextData(userName, roles, groups);
            // An empty or null customer adds no CUSTOMER attribute at all.
            if (!String.IsNullOrEmpty(customer))
            {
                _securityContextData.AddAttribute("CUSTOMER", customer);
            }
        }

        /// <summary>
        /// Constructor for the Base Security Context.
        /// performs all the steps described in the specification.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="roles"></param>
        /// <param name="groups"></param>
        public BaseSecurityContext(string userName, string[] roles, string[] groups)
        {
            // No CUSTOMER attribute is set by this overload.
            _securityContextData = new SecurityContextData(userName, roles, groups);
        }

        /// <summary>
        /// Constructor for the Base Security Context.
        /// Sets the username and the customer.
        /// </summary>
        /// <param name="username">is the username.</param>
        /// <param name="customer">is the name of customer the user belongs to.</param>
        protected BaseSecurityContext(string username, string customer) : this()
        {
            // this() runs first, so _securityContextData already exists before the attribute is
            // added.
            if (!String.IsNullOrEmpty(customer))
            {
                _securityContextData.AddAttribute("CUSTOMER", customer);
            }
            // The user name is set after the attribute, on the data object built by the default
            // constructor.
            _securityContextData.UserName = username;
        }

        /// <summary>
        /// Constructor for the Base Security Context.
        /// Sets the security context data to a provided instance.
        /// </summary>
        /// <param name="securityContextData">is the security context data. Cannot be null.</param>
        protected BaseSecurityContext(SecurityContextData securityContextData)
        {
            // No null check is done here, so a null argument leaves _securityContextData null and
            // ToString prints "[null]".
            this._securityContextData = securityContextData;
        }


        /// <summary>
        /// Constructor for the Base Security Context.
        /// Sets the username.
        /// </summary>
        /// <param name="username">is the username.</param>
        protected BaseSecurityContext(string username) : this()
        {
            // Relies on this() having created the data object; without it this line would throw.
            _securityContextData.UserName = username;
        }

        /// <summary>
        /// Constructor for the Base Security Context.
        /// </summary>
        protected BaseSecurityContext()
        {
            // Every constructor that chains to this one starts from an empty SecurityContextData.
            _securityContextData = new SecurityContextData();
        }

        /// <summary>
        /// Returns the <b>SecurityContextData</b>.
        /// </summary>
        public SecurityContextData SecurityContextData
        {
            get { return _securityContextData; }
        }

        /// <summary>
        /// Returns a string object representing this Security Context.
        /// </summary>
        /// <returns><b>String</b> a string representation of the object.</returns>
        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder(this.GetType().Name);
            buffer.Append("@");
            // The hash code in eight hex digits tells instances apart in logs, e.g. "@0012ABCD".
            buffer.Append(this.GetHashCode().ToString("X8"));
            // Subclasses can leave the data null through the protected constructor, so null is
            // printed instead of dereferenced.
            if (this.SecurityContextData != null)
            {
                buffer.Append(" SecurityContextData is [");
                buffer.Append(this.SecurityContextData.ToString());
                buffer.Append("].");
            }
            else
            {
                buffer.Append(" SecurityContextData is [null]");
            }
            return buffer.ToString();
        }
    }
}
