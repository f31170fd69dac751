/*
 * Writes event-log entries by posting them to the event-logs resource. Write copies the template
 * name and the three parameter lists of an EventLogData into an EventLogConfiguration, wrapping
 * each string in its own element with a one-item Text array. It then serializes the configuration
 * and sends it as a POST through the inherited request helpers.
 */
using IXVEVO.PC.BL.EventLog;
using IXVEVO.PC.Rest.Serializers;
using System.Collections.Generic;
using System.Net;

namespace IXVEVO.PC.Rest.EventLog
{
    public class EventLogProxy : AuthenticatedProxy, IEventLogProxy
    {
        /// <summary>
        /// Only UriSuffix is set here, so requests from this proxy go to the event-logs resource.
        /// </summary>
        public EventLogProxy()
            : base(new RestProxySettings
            {
                UriSuffix = EVENTLOG_URI_SUFFIX
            })
        {
        }

        public void Write(EventLogData data)
        {
            EventLogConfiguration configuration = new EventLogConfiguration();
            configuration.TemplateName = new TemplateName() { Text = new[] { data.TemplateName } };
            // A null or empty list becomes an empty array, so the configuration never carries a
            // null list. For example, ActionParams {"a","b"} yields two ActionParam elements with
            // Text {"a"} and {"b"}.
            if (data.ActionParams != null && data.ActionParams.Count > 0)
            {
                var actionParams = new List<ActionParam>();
                foreach (var actionParam in data.ActionParams)
                {
                    actionParams.Add(new ActionParam() { Text = new[] { actionParam } });
                }
                configuration.ActionParams = actionParams.ToArray();
            }
            else
            {
                configuration.ActionParams = new ActionParam[] { };
            }

            // Same conversion as for the action parameters.
            if (data.ContextParams != null && data.ContextParams.Count > 0)
            {
                var contextParams = new List<ContextParam>();
                foreach (var contextParam in data.ContextParams)
                {
                    contextParams.Add(new ContextParam() { Text = new[] { contextParam } });
                }
                configuration.ContextParams = contextParams.ToArray();
            }
            else
            {
                configuration.ContextParams = new ContextParam[] { };
            }

            // Same conversion again, for the description parameters.
            if (data.DescriptionParams != null && data.DescriptionParams.Count > 0)
            {
                var descriptionParams = new List<DescriptionParam>();
                foreach (var descriptionParam in data.DescriptionParams)
                {
                    descriptionParams.Add(new DescriptionParam() { Text = new[] { descriptionParam } });
                }
                configuration.DescriptionParams = descriptionParams.ToArray();
            }
            else
            {
                configuration.DescriptionParams = new DescriptionParam[] { };
            }

            // The request uses the XML content type; the body is the configuration serialized by
            // the inherited Serialize.
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE);

            // The response is disposed without being read.
            using (ExecuteRequest(HTTP_POST, this.Serialize(configuration), request))
            {
                //far from the stream
            }
        }

        private const string EVENTLOG_URI_SUFFIX = @"event-logs";
    }
}
