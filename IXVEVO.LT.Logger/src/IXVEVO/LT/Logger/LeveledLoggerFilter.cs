using System;
using log4net.Core;
using log4net.Filter;

namespace IXVEVO.LT.Logger
{
    /// <summary>
    /// LoggerFilter especially designed for the ability to filter in a detailed manner
    /// using a level and a loggers domain.
    /// as well as including loggers that meet the given criteria.
    /// </summary>
    public class LeveledLoggerFilter : FilterSkeleton
    {
        #region Private Fields
        /// <summary>
        /// Default true; when false, any event whose logger name starts with LoggerToMatch is
        /// denied outright, whatever its level or text.
        /// </summary>
        private bool _acceptOnMatch = true;
        /// <summary>
        /// Prefix compared case-sensitively with StartsWith; null or empty makes the filter return
        /// Neutral for every event.
        /// </summary>
        private string _loggerToMatch;
        /// <summary>
        /// Together with _levelMax this forms an inclusive range; if LevelMin is set above
        /// LevelMax, no matching event can be accepted.
        /// </summary>
        private Level _levelMin = Level.Error;
        private Level _levelMax = Level.Fatal;
        private string _stringMatchFilter;
        private bool _filterMethodEvents;
        #endregion

        #region Property Accessors
        /// <summary>
        /// Property sets whether to AcceptOnMatch of a logger name is found or 
        /// to Deny on a match, the default is True
        /// </summary>
        public bool AcceptOnMatch
        {
            get { return _acceptOnMatch; }
            set { _acceptOnMatch = value; }
        }

        /// <summary>
        /// Property sets which Loggers Domain will be matched for either
        /// AcceptOnMatch (include) or Deny (exclude), the default is empty
        /// </summary>
        public string LoggerToMatch
        {
            get { return _loggerToMatch; }
            set { _loggerToMatch = value; }
        }

        /// <summary>
        /// Property sets the minimum level Log4net Level to log, the default is ERROR
        /// </summary>
        public Level LevelMin
        {
            get { return _levelMin; }
            set { _levelMin = value; }
        }

        /// <summary>
        /// Property sets the maximum level Log4net Level to log, the default is FATAL
        /// </summary>
        public Level LevelMax
        {
            get { return _levelMax; }
            set { _levelMax = value; }
        }

        /// <summary>
        /// Property sets a string to be search in the log message. 
        /// Only log messages with this string in them will be logged.
        /// By default this is empty.
        /// </summary>
        public string StringMatchFilter
        {
            get { return _stringMatchFilter; }
            set { _stringMatchFilter = value; }
        }

        /// <summary>
        /// Property sets whether method enter/exit messages (starting with "&lt; " or "&gt; ") should be filtered. 
        /// By default this is false (not filtered).
        /// </summary>
        public bool FilterMethodEvents
        {
            get { return _filterMethodEvents; }
            set { _filterMethodEvents = value; }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// By calling "Decide" the logger request is tested against the filter
        /// to determine if it is a good match.
        /// </summary>
        /// <param name="loggingEvent">LoggingEvent</param>
        /// <returns></returns>
        public override FilterDecision Decide(LoggingEvent loggingEvent)
        {
            // Check that the event is not null
            if (loggingEvent == null)
                throw new ArgumentNullException("loggingEvent");

            //Check if the Logger to Match is not null or empty
            if (!string.IsNullOrEmpty(_loggerToMatch))
            {
                //Check if the Logger Name of the event starts with this string
                if (loggingEvent.LoggerName.StartsWith(_loggerToMatch))
                {
                    //If AcceptOnMatch is true
                    //  Check if the Log Level matches
                    //  Check if the Printed message contains the string to match
                    //    If filtering by method entry/exit, exclude these messages
                    //  Log it
                    //If AcceptOnMatch is false
                    //  Return Deny
                    if (_acceptOnMatch)
                    {
                        // Both bounds are inclusive, so with the defaults ERROR and FATAL events
                        // pass while WARN is denied.
                        if ((loggingEvent.Level >= _levelMin) && (loggingEvent.Level <= _levelMax))
                        {
                            // A null rendered message skips both text checks below and falls
                            // through to Accept.
                            string renderedMessage = loggingEvent.RenderedMessage;
                            // Check for string match
                            if (renderedMessage != null)
                            {
                                //Check if the string match filter is valid, and the filter is found
                                if (!string.IsNullOrEmpty(StringMatchFilter) &&
                                    renderedMessage.IndexOf(StringMatchFilter, 0,
                                                            StringComparison.InvariantCultureIgnoreCase) == -1)
                                    return FilterDecision.Deny;
                                // Only the "< " and "> " prefixes with a trailing space count;
                                // this test runs after the text match, so an entry must pass both.
                                if (FilterMethodEvents)
                                    //If the message starts with method enter/exit strings
                                    //  Return Deny (filter them)
                                    if (renderedMessage.StartsWith("< ") || renderedMessage.StartsWith("> "))
                                        return FilterDecision.Deny;
                            }
                            // Accept ends the filter chain, so later filters never see events
                            // taken here.
                            return FilterDecision.Accept;
                        }
                        // A matching logger outside the level range is denied rather than left
                        // Neutral, so later filters cannot admit it.
                        return FilterDecision.Deny;
                    }
                    else
                    {
                        return FilterDecision.Deny;
                    }
                }
            }

            // Reached when LoggerToMatch is empty or the logger name lacks the prefix; the
            // decision is left to the next filter.
            return FilterDecision.Neutral;
        }

        #endregion
    }
}
