/*
 * Turns failed REST calls into PCRemoteException objects by using two registries filled in
 * advance: one maps an entity Id string to an exception type and the other maps an HTTP status
 * code to an exception type. CreateExceptionFromWebException reads the error response body. With
 * no response at all it returns ServerUnavailableException. If the body is not an Atom entry, it
 * first tries to read a QCRestException document from the raw body and otherwise falls back to the
 * status-code registry. If the body is an Atom entry, it loads a SyndicationItem, pulls out the
 * QCRestException element and builds the exception from that entity. Each exception built from an
 * entity then gets the server Id, call stack, title and extra properties copied into its data.
 */
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Rest.Common;
using IXVEVO.PC.Rest.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.ServiceModel.Syndication;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Rest.Exceptions
{
    public class RestExceptionsRegistrar
    {
        /// <summary>
        /// Wrapper element name used when the syndication content is written out in
        /// CreateExceptionFromSyndicationItem; it has an empty namespace there.
        /// </summary>
        private const String ATOM_CONTENT_OUTER_ELEMENT_NAME = "content";
        /// <summary>
        /// Compared with StartsWith, so a content type that carries extra parameters after this
        /// prefix still counts as Atom.
        /// </summary>
        private const String ATOM_CONTENT_TYPE = @"application/atom+xml";
        /// <summary>
        /// Tag searched for anywhere in the serialized Atom content; only the first match is
        /// deserialized.
        /// </summary>
        private const string QC_REST_EXCEPTION_NAME = "QCRestException";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RestExceptionsRegistrar));

        /// <summary>
        /// Filled by RegisterException. Each registered type needs a constructor that takes one
        /// string, because CreateExceptionFromEntity passes only entity.Title.
        /// </summary>
        private Dictionary<string, Type> _exceptionContainer = new Dictionary<string, Type>();
        public Dictionary<string, Type> ExceptionContainer
        {
            get { return _exceptionContainer; }
            set { _exceptionContainer = value; }
        }
        /// <summary>
        /// Filled by RegisterExceptionByCode and keyed by the StatusCode of a default instance.
        /// Each type needs a parameterless constructor and a constructor taking a message string
        /// plus the WebException.
        /// </summary>
        private Dictionary<HttpStatusCode, Type> _serverExceptionsByCode = new Dictionary<HttpStatusCode, Type>();
        public Dictionary<HttpStatusCode, Type> ServerExceptionsByCode
        {
            get { return _serverExceptionsByCode; }
            set { _serverExceptionsByCode = value; }
        }

        /// <summary>
        /// Validates that the entity and the containts key are valid and then
        /// constructs an exception
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public IXVEVO.PC.Common.Exceptions.PCRemoteException CreateExceptionFromEntity(QCRestException entity)
        {
            if (entity == null)
            {
                _logger.Error(string.Format("Failed creating exception, the entity was null"));
                throw new ArgumentNullException(string.Format("Failed creating exception, the provided entity was null"));
            }

            var key = entity.Id;

            if (string.IsNullOrEmpty(key))
            {
                _logger.Error(string.Format("Failed creating exception, the key was null or empty"));
                throw new ArgumentNullException(string.Format("Failed creating exception, the key was null or empty"));
            }

            // A registered key gets the raw Title as its message. The fallback below strips a
            // leading Java-style type prefix through ExtractErrorMessage first.
            if (ExceptionContainer.ContainsKey(key))
            {
                var instance = Activator.CreateInstance(ExceptionContainer[key], new object[] { entity.Title });
                var exception = instance as PCRemoteException;
                if (exception == null)
                {
                    _logger.Error(string.Format("The exception: {0}, should inherit from {1}", instance.GetType().Name, typeof(PCRemoteException).Name));
                }
                FillPCRemoteException(exception, entity);
                return exception;
            }
            else
            {
                // An unknown key still yields a usable exception, so callers always receive a
                // PCRemoteException for a non-empty Id.
                _logger.Warn(string.Format("There is no registered exception for key {0},creating base type exception", key));
                var exception = new PCRemoteException(ExtractErrorMessage(entity.Title));
                FillPCRemoteException(exception, entity);
                return exception;
            }
        }

        /// <summary>
        /// Splits at the first space only. For example, "com.x.NotFound: Item 5 missing" gives the
        /// tokens "com.x.NotFound:" and "Item 5 missing", and the second token is returned. "Item 5
        /// missing" is returned unchanged because "Item" does not start with "com.". A title with
        /// no space is also returned unchanged.
        /// </summary>
        private string ExtractErrorMessage(string title)
        {
            var resultMessage = title;

            var splitTitle = title.Split(new char[] { ' ' }, 2);
            string typeName = splitTitle[0];
            if (splitTitle.Length > 1 && typeName.StartsWith("com.") && typeName.EndsWith(":"))
            {
                resultMessage = splitTitle[1];
            }
            return resultMessage;
        }

        /// <summary>
        /// Handling exceptions returned from the service
        /// </summary>
        /// <param name="exception">The web exception returned</param>
        /// <returns>An exception object</returns>
        public IXVEVO.PC.Common.Exceptions.PCRemoteException CreateExceptionFromWebException(WebException exception)
        {
            // A WebException has no Response when no HTTP reply arrived, so there is no body to
            // parse.
            if (exception.Response == null)
            {
                _logger.Error("CreateExceptionFromWebException, the server was unavailable, returning ServerUnavailable exception");
                return new ServerUnavailableException(exception.Message);
            }

            SyndicationItem syndicationItem;
            // Disposing the response here closes it once its body has been buffered, on every
            // return path below.
            using (var webResponse = exception.Response)
            {

                // The network stream is copied into memory so the same bytes can be turned into a
                // string and also handed to the XmlReader.
                var httpStream = new MemoryStream();
                webResponse.GetResponseStream().CopyTo(httpStream);

                var content = HttpHelper.GetHttpStreamAsString(httpStream);

                // Create the XMLReader used by the syndication item
                using (XmlReader reader = XmlReader.Create(httpStream))
                {
                    // Non-Atom bodies never reach SyndicationItem.Load; both outcomes of this
                    // branch return directly.
                    if (!webResponse.ContentType.StartsWith(ATOM_CONTENT_TYPE))
                    {
                        var exceptionFromXml = TryCreateExceptionFromXml(content);
                        if (exceptionFromXml != null)
                        {
                            return exceptionFromXml;
                        }
                        // The cast yields null for a response that is not HTTP;
                        // CreateExceptionAccordingToReturnCodes then returns
                        // ServerUnavailableException.
                        return CreateExceptionAccordingToReturnCodes(content, exception.Response as HttpWebResponse, exception);
                    }
                    else
                    {
                        // A malformed Atom body is returned, not thrown, as a plain
                        // PCRemoteException with the raw content in the message and the parse
                        // error as inner exception.
                        try
                        {
                            // Load the Syndication Item from the next entry
                            syndicationItem = SyndicationItem.Load(reader);
                        }
                        catch (Exception e)
                        {
                            _logger.Error(string.Format("CreateExceptionFromWebException, the returned a bad syndication , the content was {0}", content));
                            return new PCRemoteException(string.Format("CreateExceptionFromWebException, the returned a bad syndication , the content was {0}", content), e);
                        }
                    }
                }
            }


            // Reached only from the Atom branch, since the other branch always returns.
            return CreateExceptionFromSyndicationItem(syndicationItem);
        }

        /// <summary>
        /// Formats the request URI, method and content type for log or exception text; a null
        /// request gives a fixed message instead of throwing.
        /// </summary>
        public static string CreateRequestInformation(HttpWebRequest request)
        {
            if (request == null)
            {
                return "The request was null";
            }
            return string.Format("The requested uri was: {0},the method was: {1},the content type was: {2}", request.RequestUri, request.Method, request.ContentType);
        }

        /// <summary>
        /// The first registration for a key wins; a duplicate key is logged and ignored rather than
        /// thrown.
        /// </summary>
        public void RegisterException(string key, Type exception)
        {
            if (exception == null)
            {
                _logger.Error(string.Format("RegisterException for an exception , the provided exception was null"));
                throw new ArgumentNullException(string.Format("RegisterException  failed, the provided exception was null"));
            }

            if (string.IsNullOrEmpty(key))
            {
                _logger.Error(string.Format("RegisterException for exception {0} failed, the provided key was null or empty", exception));
                throw new ArgumentNullException(string.Format("RegisterException for exception {0} failed, the provided key was null or empty", exception));
            }

            if (ExceptionContainer.ContainsKey(key))
            {
                _logger.Error(string.Format("RegisterException for key {0} failed, the key is already registered, not registering new exception", key));
                return;
            }

            ExceptionContainer.Add(key, exception);
        }

        /// <summary>
        /// Builds a throwaway instance only to read its StatusCode. Unlike RegisterException, a
        /// duplicate code throws PCException, as does a type that is not a PCRemoteException.
        /// </summary>
        public void RegisterExceptionByCode(Type exceptionType)
        {
            var exception = Activator.CreateInstance(exceptionType) as PCRemoteException;
            if (exception == null)
            {
                _logger.Error(string.Format("RegisterExceptionByCode for an exception , the provided exception type was {0} ", exceptionType.Name));
                throw new PCException(string.Format("RegisterExceptionByCode for an exception , the provided exception type was {0} ", exceptionType.Name));
            }

            var httpCode = exception.StatusCode;
            if (ServerExceptionsByCode.ContainsKey(httpCode))
            {
                _logger.Error(string.Format("RegisterExceptionByCode already contains exception registered to code {0}, the contained exception is {1}, the provided exception was {2}", httpCode, ServerExceptionsByCode[httpCode].Name, exceptionType.Name));
                throw new PCException(string.Format("RegisterExceptionByCode already contains exception registered to code {0}, the contained exception is {1}, the provided exception was {2}", httpCode, ServerExceptionsByCode[httpCode].Name, exceptionType.Name));
            }

            ServerExceptionsByCode.Add(httpCode, exceptionType);
        }

        /// <summary>
        /// The message joins the status description and the body with a newline. For example, a 404
        /// response with description "Not Found" and body "&lt;e/&gt;" gives "Not Found", a
        /// newline, then "&lt;e/&gt;". The WebException becomes the inner exception.
        /// </summary>
        private PCRemoteException CreateExceptionAccordingToReturnCodes(string innerContent, HttpWebResponse response, WebException exception)
        {
            if (response == null)
            {
                _logger.Error("CreateExceptionFromWebException, the server was unavailable, returning ServerUnavailable exception");
                return new ServerUnavailableException(string.Format("The following exception occured and did not have a response : {0}", exception), exception);
            }

            // Unregistered codes still produce a base PCRemoteException whose message names the
            // code.
            if (!ServerExceptionsByCode.ContainsKey(response.StatusCode))
            {
                _logger.Error(string.Format("CreateExceptionFromWebException, the following exception code: {0} was not found in the repository please register it, the error was {1}", response.StatusCode, response.StatusDescription + Environment.NewLine + innerContent));
                return new PCRemoteException(string.Format("exception code: {0} , the error was {1}", response.StatusCode, response.StatusDescription + Environment.NewLine + innerContent), exception);
            }

            return Activator.CreateInstance(ServerExceptionsByCode[response.StatusCode], response.StatusDescription + Environment.NewLine + innerContent, exception) as PCRemoteException;
        }

        /// <summary>
        /// Unlike the other builders, this one throws PCException instead of returning one when the
        /// content cannot be parsed. That exception propagates out of
        /// CreateExceptionFromWebException.
        /// </summary>
        private PCRemoteException CreateExceptionFromSyndicationItem(SyndicationItem syndicationItem)
        {
            StringBuilder sb = new StringBuilder();
            // Serializing the QCREstExceptionTOResource that hold the information about the exception
            // The entity is the content of the SyndicationItem
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                // Writes the item content wrapped in a "content" element, so the QCRestException
                // element ends up nested inside a single XML document.
                syndicationItem.Content.WriteTo(writer, ATOM_CONTENT_OUTER_ELEMENT_NAME, string.Empty);
            }

            _logger.Debug("SyndicationItem = " + sb);

            var doc = new XmlDocument();
            var stringContent = sb.ToString();

            // Both LoadXml failures and the missing-element RestCommonException are caught below
            // and rewrapped as PCException.
            try
            {
                doc.LoadXml(stringContent);
                // Check for consistency
                if (doc.GetElementsByTagName(QC_REST_EXCEPTION_NAME).Count == 0)
                {
                    _logger.Error("Failed to parse exception syndication item: reason the xml did not containQCRestException");
                    throw new RestCommonException("Failed to parse exception syndication item: reason the xml did not containQCRestException");
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Failed to parse exception syndication item: reason {0} ", e), e);
                throw new PCException(string.Format("Failed to parse exception syndication item: reason {0} ", e), e);
            }
            // The OuterXml of the first match makes that element the root, which is what the
            // QCRestException serializer expects.
            var xmlExceptionContent = doc.GetElementsByTagName(QC_REST_EXCEPTION_NAME)[0].OuterXml;
            var serializer = new XmlSerializer(typeof(QCRestException));

            using (var reader = new StringReader(xmlExceptionContent))
            {
                var restException = serializer.Deserialize(reader) as QCRestException;
                if (restException == null)
                {
                    _logger.Error(string.Format("SERIOUS ERROR, qc did not provide a detailed exception, the content is {0}, creating default", xmlExceptionContent));
                    return new PCRemoteException(string.Format("SERIOUS ERROR, qc did not provide a detailed exception, the content is {0}, creating default", xmlExceptionContent));
                }

                return CreateExceptionFromEntity(restException);
            }
        }

        /// <summary>
        /// The three fixed keys are set through AddOrChangeData. Extra properties use Data.Add,
        /// which throws ArgumentException if two properties share a name.
        /// </summary>
        private void FillPCRemoteException(PCRemoteException exception, QCRestException entity)
        {
            exception.AddOrChangeData(@"server_id_string", entity.Id);
            exception.AddOrChangeData(@"server_callstack", entity.StackTrace);
            exception.AddOrChangeData(@"server_title_string", entity.Title);

            if (entity.ExceptionProperties != null)
            {
                foreach (var item in entity.ExceptionProperties)
                {
                    exception.Data.Add(item.Name, item.Value);
                }
            }
        }

        /// <summary>
        /// Returns null whenever the body is not a QCRestException document, so the caller falls
        /// back to the status-code registry. Because the catch wraps the whole call, an error
        /// inside CreateExceptionFromEntity, such as an empty Id, also leads to null and that
        /// fallback.
        /// </summary>
        private PCRemoteException TryCreateExceptionFromXml(string content)
        {
            var serializer = new XmlSerializer(typeof(QCRestException));

            using (var reader = new StringReader(content))
            {
                try
                {
                    var restException = serializer.Deserialize(reader) as QCRestException;
                    if (restException == null)
                    {
                        return null;
                    }

                    return CreateExceptionFromEntity(restException);

                }
                catch (Exception e)
                {
                    _logger.Warn(string.Format("Failed creating exception from the content {0} {1} {0}, the problem was {2}",
                        Environment.NewLine,
                        content,
                        e));
                    return null;
                }
            }
        }
    }
}
