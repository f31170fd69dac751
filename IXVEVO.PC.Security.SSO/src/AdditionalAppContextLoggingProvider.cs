/*
 * Supplies a logging context value under the key FULL_CONTEXT_TEXT that flattens the current
 * AppContext into one line of text, rebuilt on every read of ContextValue.
 */
using IXVEVO.LT.Logger;
using System;
using System.Text;

namespace IXVEVO.PC.Security.SSO
{
    /// <summary>
    /// Additional context logging provider returns the 4 parameters:
    /// qcServerUrl;userName;domain;project
    /// </summary>
    public class AdditionalAppContextLoggingProvider : IContextProvider
    {
        public string ContextKey => "FULL_CONTEXT_TEXT";

        public string ContextValue
        {
            get
            {
                AppContext context = AppContext.Current;
                if (context != null)
                {
                    string result = string.Format("QCServer:{0} UserName:{1} Domain:{2} Project:{3}",
                                                    context.UriPrefix,
                                                    context.UserName,
                                                    context.Domain,
                                                    context.Project);
                    // Each Data entry is appended as a space-led key:value pair after the four
                    // fixed fields, so Data {a=1, b=2} yields "QCServer:u UserName:n Domain:d
                    // Project:p a:1 b:2"; null or empty Data adds nothing.
                    if (context.Data != null && context.Data.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (var item in context.Data)
                        {
                            sb.AppendFormat(" {0}:{1}", item.Key, item.Value);
                        }

                        result += sb.ToString();
                    }

                    return result;
                }
                else
                {
                    // With no current context a fixed message is logged instead of the lookup
                    // failing.
                    return "The AppContext.Current is null";
                }
            }
        }
    }
}
