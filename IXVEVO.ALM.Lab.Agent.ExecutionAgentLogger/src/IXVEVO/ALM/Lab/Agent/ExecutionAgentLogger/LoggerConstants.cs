/*
 * Holds the HTML fragments and formats used to build the HTML log, plus the default log subfolder
 * name. htmlHeader opens the page, its style sheet and the table with its heading row. Each entry
 * is then a row filled in from htmlRowFormat, and htmlFooter holds the matching closing tags. The
 * CSS classes defined in htmlPageHeader must match the class names used in the cell attribute
 * constants.
 */
using System.Diagnostics;
using System.IO;
using Dorvevia.VersionInfo;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger
{
    public static class LoggerConstants
    {
        # region Log listeners specific constants

        #region HTML Formatting

        internal const string htmlTableHeader = 
                                    "<table border=\"1\"><TBODY id=\"main_table\"><tr><th>Time</th><th>Level</th><th>Activity</th><th>Log</th></tr>";

        /// <summary>
        /// The placeholders are {0} the time, {1} the level, {2} the activity, {3} the full
        /// attribute text for the last cell, and {4} the message. {3} is inserted raw inside the td
        /// tag, so it must be a complete attribute.
        /// </summary>
        internal const string htmlRowFormat = @"<tr><td class= ""left_cols"" nowrap=""nowrap"">{0}</td><td class= ""left_cols"">{1}</td><td class= ""activityLog"">{2}</td><td {3}>{4}</td></tr>";
        /// <summary>
        /// These cell constants are whole attribute strings such as class="content", not bare class
        /// names, because they fill the {3} slot inside the td tag. Each class is styled in
        /// htmlPageHeader.
        /// </summary>
        internal const string htmlContentCell = @"class=""content""";
        internal const string htmlInfoCell = @"class=""infoLog""";
        internal const string htmlErrorCell = @"class=""errorLog""";
        internal const string htmlWarningCell = @"class=""warningLog""";
        internal const string htmlNewLine = @"<br/>";
        internal const string htmlPageHeader = @"<html>
                                    <head>
                                    <style type=""text/css"">
                                    th {
                                      color: white;
                                      background-color: green;
                                    }
                                    td.left_cols {
                                      vertical-align:text-top;
                                      background-color: #fff5d7;
                                    }
                                    td.content {
                        				      width: 100%;
                                      border-style: none;
                                    }
                                    td.infoLog {
                                      font-weight:bolder;
                                      border-style: none;
                                    }
                                    td.errorLog {
                                      color: white;
                                      background-color: #aa0000;
                                    }
                                    td.warningLog {
                                      color: black;
                                      background-color: yellow;
                                    }
                                    td.activityLog {
                                      vertical-align:text-top;
                                      white-space:nowrap;
                                      color: blue;
                                    }
                                    </style>
                                    </head>
                                    <body>";
        /// <summary>
        /// Day-month-year, 24-hour clock, with milliseconds, for the time column of each HTML row.
        /// </summary>
        public const string timeFormat = "dd-MM-yyyy HH:mm:ss.fff";
        public const string htmlFooter =
                                    "</TBODY></table></body></html>";

        /// <summary>
        /// Concatenated at compile time. The page header ends inside body, and the table header
        /// leaves the tbody open so rows can follow.
        /// </summary>
        public const string htmlHeader = 
                                    htmlPageHeader +
                                    htmlTableHeader;

        public const string htmlMonitorParsingErrorMessage =
            @"<tr><td colspan=""10"" bgcolor=""orange"">Monitor has failed to parse the log text, see log file for full log.</td></tr>";
        #endregion

        #region File name formatting
        /// <summary>
        /// Joined to the common application data folder by
        /// LoggerConfiguration.DefaultLogFilesLocation. The backslash makes this two nested
        /// folders.
        /// </summary>
        public const string LogsLocation = "IXVEVO\\ALM-Execution Agent Logs";
        #endregion
        #endregion
    }
}
