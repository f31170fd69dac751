/*
 * Writes the log as an HTML table instead of plain text by overriding the LogListener hooks. The
 * base class writes LogHeader once at the top of each new file, calls GetFormattedStinrg for every
 * entry, and names files with LogFileExtension. Each entry becomes one table row: a timestamp, the
 * event type, the activity name, a cell style picked by event type, and the message with HTML
 * escaping.
 */
using System;
using System.Diagnostics;
using Dorvevia.VersionInfo;
using System.Collections.Generic;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger
{
    class HtmlWritterLogListener : LogListener
    {
        private IDictionary<TraceEventType, string> _traceHtmlStyles;

        public HtmlWritterLogListener()
            :base()
        {
            _traceHtmlStyles = null;
        }

        #region Private methods
        /// <summary>
        /// Escapes '&amp;' first so the '&amp;' inside the later "&amp;lt;" and "&amp;gt;" is not
        /// escaped again. For example, "a&lt;b&amp;c" becomes "a&amp;lt;b&amp;amp;c".
        /// </summary>
        private String PlainToHtml(String plainString)
        {
            plainString = plainString.Replace("&", "&amp;");
            plainString = plainString.Replace("<", "&lt;");
            plainString = plainString.Replace(">", "&gt;");
            return plainString;
        }

        #endregion

        #region Overriding LogListner
        protected IDictionary<TraceEventType, string> TraceHtmlStyles
        {
            get 
            {
                // Built lazily because the base constructor can call CreateNewLogFile, which
                // reaches GetFormattedStinrg before this class's constructor body runs. At that
                // point the map does not yet exist, and it is built on first use.
                if (_traceHtmlStyles == null)
                {
                    _traceHtmlStyles = new Dictionary<TraceEventType, string>() 
                    {
                        { TraceEventType.Error, LoggerConstants.htmlErrorCell },
                        { TraceEventType.Warning, LoggerConstants.htmlWarningCell },
                        { TraceEventType.Information, LoggerConstants.htmlInfoCell },
                    };
                }
                
                return _traceHtmlStyles;
            }
        }
        
        protected override string LogHeader
        {
            get 
            {
                return LoggerConstants.htmlHeader;
            }
        }

        protected override string LogFileExtension
        {
            get 
            {
                return "html";
            }
        }
        
        protected override string GetFormattedStinrg(string message, TraceEventType eventType, string activityName)
        {
            string style;

            // Event types other than Error, Warning and Information, such as Verbose or Critical,
            // fall back to the plain content cell style.
            if (!TraceHtmlStyles.TryGetValue(eventType, out style))
                style = LoggerConstants.htmlContentCell;

            // An Error entry with the message "x<y" produces a row whose last cell has class
            // "errorLog" and the text "x&lt;y".
            return string.Format(LoggerConstants.htmlRowFormat, DateTime.Now.ToString(LoggerConstants.timeFormat), eventType, activityName, style, PlainToHtml(message));
        }

        #endregion
    }
}
