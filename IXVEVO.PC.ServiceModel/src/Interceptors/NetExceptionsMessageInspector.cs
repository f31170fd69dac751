/*
 * Client-side message inspector that turns a fault reply into a thrown .NET exception.
 * AfterReceiveReply does nothing when interop is None. For a fault, it buffers the reply, gives
 * the channel a fresh copy and inspects another copy. In Complete mode, the detail's Type element
 * names the exception. PCServiceException subclasses are then filled from their DataContractType
 * data, and other exceptions are built from the fault reason text. Any other mode reads a
 * NetDataContractSerializer payload under the detail element, limited by ExceptionTypesBinder. If
 * no exception can be built, the reply continues unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.ServiceModel.Errors;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    public class NetExceptionsMessageInspector : IClientMessageInspector
    {
        private static readonly Type _basePCServiceExceptionType = typeof(PCServiceException);
        /// <summary>
        /// Byte quota for buffering and reading the fault in the data-contract path; the outer copy
        /// in AfterReceiveReply uses Int32.MaxValue instead.
        /// </summary>
        private readonly int _maxFaultSize;

        private readonly ErrorsInterop _errorsInterop;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(NetExceptionsMessageInspector));

        public NetExceptionsMessageInspector(int maxFaultSize, ErrorsInterop errorsInterop)
        {
            _errorsInterop = errorsInterop;
            _maxFaultSize = maxFaultSize;
        }

        void IClientMessageInspector.AfterReceiveReply(ref Message reply, object correlationState)
        {
            _logger.Entry("AfterReceiveReply");
            if (_errorsInterop == ErrorsInterop.None)
                return;
            if (reply.IsFault)
            {
                if (_logger.IsDebugEnabled())
                    _logger.Debug(String.Format("Replay is fault, interop support is {0}", _errorsInterop));
                // A Message can be read only once, so the buffer yields one copy to inspect and
                // another to put back in reply for the channel.
                MessageBuffer buffer = reply.CreateBufferedCopy(Int32.MaxValue);
                Message message = buffer.CreateMessage(); 
                reply = buffer.CreateMessage();
                Exception ex;
                // Any value other than None and Complete takes the net-serialized path.
                if (_errorsInterop == ErrorsInterop.Complete)
                    ex = ExceptionFromFaultDataContract(message);
                else
                    ex = ExceptionFromFaultNetSerialized(message);
                // A null result means the fault could not be mapped, and the fault reply then
                // flows on as received.
                if (ex != null)
                {
                    _logger.Debug("Throwing exception ", ex);
                    throw ex;
                }
            }
            _logger.Exit("AfterReceiveReply");
        }

        object IClientMessageInspector.BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            return null;
        }

        Exception ExceptionFromFaultDataContract(Message reply)
        {
            // The detail is read twice (type, then data); Mono's received fault gives it once.
            MessageBuffer faultBuffer = reply.CreateBufferedCopy(_maxFaultSize);
            MessageFault fault = MessageFault.CreateFault(faultBuffer.CreateMessage(), _maxFaultSize);
            // GetExceptionType consumes this fault's detail reader, which is why the data is later
            // read from a second fault created from the same buffer.
            Type exceptionType = GetExceptionType(fault);
            if (exceptionType == null || !typeof(Exception).IsAssignableFrom(exceptionType))
            {
                _logger.Warn("Exception type not found");
                return null;
            }

            if (_basePCServiceExceptionType.IsAssignableFrom(exceptionType))
            {
                _logger.Debug("Generating PCServiceException");
                // This requires a public parameterless constructor; DataContractType then selects
                // the contract used to deserialize the detail.
                var result = (PCServiceException) Activator.CreateInstance(exceptionType);
                Type dataType = result.DataContractType;
                using (XmlDictionaryReader xr = MessageFault.CreateFault(faultBuffer.CreateMessage(), _maxFaultSize).GetReaderAtDetailContents())
                {
                    var serializer = new DataContractSerializer(dataType);
                    var resultData = serializer.ReadObject(xr) as PCServiceExceptionData;
                    result.SetBasicData(resultData.Message, resultData.StackTrace, resultData.HelpLink);
                }
                return result;
                
            }
            // Other exception types need a constructor taking one string, which receives the
            // reason text matching the current culture.
            return Activator.CreateInstance(exceptionType, fault.Reason.GetMatchingTranslation().Text) as Exception;
        }

        static Type GetExceptionType(MessageFault messageFault)
        {
            XmlDictionaryReader xr = messageFault.GetReaderAtDetailContents();
            Type exceptionType = null;
            // An empty detail leaves exceptionType null, which the caller treats as no mapping.
            if (!xr.EOF)
            {
                if (!MoveReaderToElement(xr, "Type"))
                    return null;
                // Type.GetType returns null rather than throwing for a name it cannot resolve.
                exceptionType = Type.GetType(xr.ReadString());
            }
            return exceptionType;
        }

        static Exception ExceptionFromFaultNetSerialized(Message reply)
        {
            using (XmlDictionaryReader bodyReader = reply.GetReaderAtBodyContents())
            {
                // This skips to the detail element; the following Read then steps onto its first
                // child, where the serialized exception begins.
                if (!MoveReaderToElement(bodyReader, "detail"))
                    return null;
                if (!bodyReader.Read())
                    return null;
                // Types the binder rejects raise SerializationException, which the catch below
                // turns into a null result.
                var serializer = new NetDataContractSerializer { Binder = new ExceptionTypesBinder() };
                try
                {
                    return serializer.ReadObject(bodyReader) as Exception;
                }
                catch (FileNotFoundException ex)
                {
                    _logger.Warn("Serializer was unable to find assembly where exception is defined", ex);
                }
                catch (SerializationException ex)
                {
                    _logger.Warn("Serializer was unable to read object", ex);
                }
                return null;
            }

        }

        /// <summary>
        /// Read runs before each test, so the node the reader currently sits on is never matched.
        /// The loop stops at the first element with this name, compared case-insensitively, or at
        /// the end of input. The check after the loop tells which of the two happened, and on
        /// success it leaves the reader on that element.
        /// </summary>
        static bool MoveReaderToElement(XmlDictionaryReader reader, string elementName)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element &&
                    reader.LocalName.Equals(elementName, StringComparison.OrdinalIgnoreCase))
                    break;
            }

            if (
                reader.NodeType != XmlNodeType.Element ||
                !reader.LocalName.Equals(elementName, StringComparison.OrdinalIgnoreCase))
            {
                _logger.Warn(elementName + " not found");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resolves only exception types and the string, primitive, byte array and Data dictionary
        /// types that an exception's own fields hold; a fault naming any other type is not read.
        /// </summary>
        private class ExceptionTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The net-serialized format names mscorlib "0".
                Type type = assemblyName == "0" ? Type.GetType(typeName) : Type.GetType(typeName + ", " + assemblyName);
                // An unresolvable name gives a null type and is rejected here too.
                // ListDictionaryInternal is compared by FullName because it is internal and cannot
                // be written with typeof.
                if (type == null || !(typeof(Exception).IsAssignableFrom(type) || type.IsPrimitive || type == typeof(string) ||
                    type == typeof(byte[]) || type.FullName == "System.Collections.ListDictionaryInternal"))
                {
                    throw new SerializationException("The fault names a type that is not an exception: " + typeName);
                }
                return type;
            }
        }
    }
}
