/*
 * Turns exceptions thrown by service operations into fault messages, using the ErrorsInterop mode
 * given at construction. With Complete, a non-fault exception is converted by FaultsProvider into
 * a typed FaultException. With the other non-None modes, it is sent as a serialized exception
 * through NetDataContractSerializer. Before that, it is substituted if any exception in its inner
 * chain is not serializable. HandleError only checks serializability under NETOnly and never marks
 * an error as handled.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

using IXVEVO.LT.Logger;

namespace IXVEVO.PC.ServiceModel.Errors
{
    public class ErrorHandler : IErrorHandler
    {
        private readonly ErrorsInterop _errorsInterop;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ErrorHandler));

        public ErrorHandler(ErrorsInterop interop)
        {
            _errorsInterop = interop;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            _logger.Entry("ProvideFault");
            _logger.Error(error);

            // With None the fault message is left unchanged, so WCF's default fault is sent.
            if (_errorsInterop == ErrorsInterop.None)
            {
                return;
            }

            // FaultException instances are left alone, so WCF sends the fault they already
            // describe.
            if (!(error is FaultException))
            {
                if (_errorsInterop == ErrorsInterop.Complete)
                {
                    fault = CreateFaultMessage(error, version);
                }
                else
                {
                    // NetDataContractSerializer needs every exception in the chain to be
                    // serializable, otherwise the client channel faults. So an unserializable
                    // chain is replaced by what SubstitutionException.Build returns.
                    if (!CheckIfSerializable(error))
                    {
                        // replacing current Exception with SubstitutionException 
                        error = SubstitutionException.Build(error);
                        _logger.Error("Substituting exception with following: ", error);
                    }
                
                    MessageFault messageFault = MessageFault.CreateFault(
                        new FaultCode("Sender"),
                        new FaultReason(error.Message),
                        error,
                        new NetDataContractSerializer());
                    fault = Message.CreateMessage(version, messageFault, null);
                }
            }

            _logger.Exit("ProvideFault");
        }

        private Message CreateFaultMessage(Exception error, MessageVersion version)
        {
            try
            {
                FaultsProvider fp = new FaultsProvider();
                FaultException fe = fp.GetFaultFromException(error);

                MessageFault messageFault = fe.CreateMessageFault();
                return Message.CreateMessage(version, messageFault, fe.Action);
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to create Fault Message", ex);
                // Rethrowing means no fault is set for this error, and the exception leaves
                // ProvideFault.
                throw;
            }
        }

        public bool HandleError(Exception error)
        {
            if (_errorsInterop == ErrorsInterop.NETOnly)
            {
                CheckIfSerializable(error);
            }

            // Returning false reports the error as unhandled, so WCF's default handling of the
            // session and instance context still applies.
            return false;
        }

        private static bool CheckIfSerializable( Exception error )
        {
            bool serializable = true;
            Exception ex = error;

            // Walks the InnerException chain and stops at the first type that is not serializable,
            // leaving ex on it for the log. For example, a serializable outer exception with an
            // unserializable inner one takes two passes and reports the inner type.
            while (ex != null && serializable != false)
            {
                Type exceptionType = ex.GetType();

                if (exceptionType.IsSerializable==false)
                {
                    serializable = false;
                }
                else
                {
                    ex = ex.InnerException;
                }
            }

            if (!serializable)
            {
                string format = "{0} is not Serializable. Client channel will be faulted!";
                _logger.Error(String.Format(format, ex.GetType().FullName),error);

            }

            return serializable;
        }
    }
}
