namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Messages() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator.Messages", typeof(Messages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host is already locked..
        /// </summary>
        internal static string HostAlreadyLocked {
            get {
                return ResourceManager.GetString("HostAlreadyLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host is locked by another test..
        /// </summary>
        internal static string HostLockedByOtherTest {
            get {
                return ResourceManager.GetString("HostLockedByOtherTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test configuration is not supported by the testing tool..
        /// </summary>
        internal static string TestConfigurationNotSupported {
            get {
                return ResourceManager.GetString("TestConfigurationNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The testing tool does not support functional test sets (test type {0})..
        /// </summary>
        internal static string TestingToolDoesNotSupportFunctionalTestSet {
            get {
                return ResourceManager.GetString("TestingToolDoesNotSupportFunctionalTestSet", resourceCulture);
            }
        }
    }
}
