/*
 * Maps the server's SERVER_LANGUAGE site parameter to a CultureInfo. When no AppContext is
 * current, it installs a temporary system-user context for DEFAULT and LAB_PROJECT so the
 * parameter can be read. The finally block clears that context again. Any failure, including
 * resolving the server BL, is logged and yields null instead of a culture.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using System;

using System.Globalization;

namespace IXVEVO.PC.BL.Server
{
    public static class ServerCulture
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ServerCulture));


        public static CultureInfo GetCulture()
        {
            bool setContext = false;
            try
            {
                IServerBL serverBL = BLRegistry.Resolve<IServerBL>();

                if (AppContext.Current == null)
                {
                    setContext = true;
                    AppContext.Current = new AppContext(serverBL.GetServerSettings().QCUrl, "DEFAULT", "LAB_PROJECT", "_pc_system_");
                }

                var serverLanguage = serverBL.GetSiteParam("SERVER_LANGUAGE");
                _logger.Debug("QC language " + serverLanguage);
                // Matching is exact and case-sensitive, and unknown or missing names fall back to
                // en-US, e.g. "japanese" gives en-US. Several languages map to a neutral culture
                // such as "de", not a specific region.
                switch (serverLanguage)
                {
                    case "JAPANESE": return new CultureInfo("ja-JP");
                    case "KOREAN": return new CultureInfo("ko-KR");
                    case "CHS": return new CultureInfo("zh-CN");
                    case "FRENCH": return new CultureInfo("fr-FR");
                    case "GERMAN": return new CultureInfo("de");
                    case "ITALIAN": return new CultureInfo("it");
                    case "SPANISH": return new CultureInfo("es");
                    case "PORTUGUÊS": return new CultureInfo("pt-BR");
                    case "RUSSIAN": return new CultureInfo("ru");
                    case "NEDERLANDS": return new CultureInfo("nl");
                    default: return new CultureInfo("en-US");
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error getting server language", ex);
                return null;
            }
            finally
            {
                // Clears only a context that this call created, leaving a caller's own context in
                // place.
                if (setContext)
                {
                    AppContext.Current = null;
                }
            }
        }
    }
}
