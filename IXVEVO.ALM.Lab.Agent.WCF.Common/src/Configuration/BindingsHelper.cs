using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration
{
    /// <summary>
    /// Binding query hepler class to be used by host instanciators processes
    /// </summary>
    public static class BindingsHelper
    {
        /// <summary>
        /// Schema Binding dictionary: all schema types and their corresponding Schema binding names
        /// </summary>
        private static Dictionary<Bindings, string> _schemaBindingDictionary;

        /// <summary>
        /// Name Binding dictionary: all schema types and their corresponding name strings
        /// </summary>
        private static Dictionary<Bindings, string> _nameBindingDictionary;

        /// <summary>
        /// The static constructor
        /// </summary>
        static BindingsHelper()
        {
            _schemaBindingDictionary = new Dictionary<Bindings, string>();
            _nameBindingDictionary = new Dictionary<Bindings, string>();

            // Both binding kinds map to the same "net.pipe" scheme. Only their binding names
            // differ.
            _schemaBindingDictionary.Add(Bindings.NetNamedPipeBinding, "net.pipe");
            _nameBindingDictionary.Add(Bindings.NetNamedPipeBinding, "netNamedPipeBinding");

            _schemaBindingDictionary.Add(Bindings.MexNetNamedPipeBinding, "net.pipe");
            _nameBindingDictionary.Add(Bindings.MexNetNamedPipeBinding, "mexNamedPipeBinding");
        }

        /// <summary>
        ///  Returns if the given address is an absolute address or not
        /// </summary>
        /// <param name="bindingType"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public static bool IsAddressRelative(Bindings bindingType, string address)
        {
            string schema =  _schemaBindingDictionary[bindingType];
            return !address.StartsWith(schema);
        }

        /// <summary>
        /// Returns the binding name string
        /// </summary>
        /// <param name="bindingType"></param>
        /// <returns></returns>
        public static string GetBindingName(Bindings bindingType)
        {
            return _nameBindingDictionary[bindingType];
        }

        /// <summary>
        /// Returns the name of the binding schema
        /// </summary>
        /// <param name="bindingType">from enum bindings type</param>
        /// <returns>binding schema name as string</returns>
        public static string GetSchemaBindingName(Bindings bindingType)
        {
            return _schemaBindingDictionary[bindingType];
        }

        public static string GetBindingBaseAddress(Bindings bindingType, Uri[] uris)
        {
            string shcema =_schemaBindingDictionary[bindingType];

            // An empty array yields a single null entry. When no URI has the scheme, baseAddress
            // is null and the ToString call below throws NullReferenceException.
            Uri baseAddress = (from Uri x in uris.DefaultIfEmpty()
                               where x.Scheme.Equals(shcema)
                               select x).FirstOrDefault();
            if (baseAddress.ToString().EndsWith("/"))
            {
                return baseAddress.ToString().Remove(baseAddress.ToString().Count() - 1);
            }
            else
            {
                return baseAddress.ToString();
            }
        }
    }
}
