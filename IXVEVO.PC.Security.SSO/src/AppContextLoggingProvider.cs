using IXVEVO.LT.Logger;
using System;

namespace IXVEVO.PC.Security.SSO
{
    /// <summary>
    /// App context logging provider returns the logging property for the 
    /// guid assigned to app context on binding.
    /// </summary>
    public class AppContextLoggingProvider : IContextProvider
    {
        public string ContextKey
        {
            get
            {
                return "CONTEXT_ID";
            }
        }
        public string ContextValue
        {
            get
            {
                AppContext context = AppContext.Current;
                if (context != null)
                {
                    return context.ContextId.ToString();
                }
                else
                {
                    return Guid.Empty.ToString();
                }
            }
        }
    }    
}
