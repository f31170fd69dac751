/*
 * Base decorator for a service operation's invoker. The constructor finds the operation's method
 * once through GetMethod, either by taking it from an inner OperationInvoker or by reflecting over
 * the wrapped invoker's members. Synchronous Invoke logs entry, exit and failures under that
 * method's name. The async members pass straight through without logging. Authorization
 * sub-classes override Invoke, do their check, and then call base.Invoke.
 */
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    /// <summary>
    /// Wraps the invoker of a service operation: the call goes on to the wrapped invoker, logged
    /// under the operation's name, and fails with the operation's own exception (Mono's invoker
    /// wraps it in a TargetInvocationException). Sub-classes add their own steps around
    /// base.Invoke.
    /// </summary>
    public class OperationInvoker : IOperationInvoker
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OperationInvoker));

        /// <summary>
        /// Protected, so a sub-class that calls it directly skips the logging and the exception
        /// unwrapping.
        /// </summary>
        protected readonly IOperationInvoker _baseInvoker;

        /// <summary>
        /// The operation's method as the wrapped invoker knows it (the contract method).
        /// </summary>
        protected MethodInfo _method;

        public OperationInvoker(IOperationInvoker baseInvoker)
        {
            _baseInvoker = baseInvoker;
            // Reflection runs once per wrapper, when ManagedServiceHost builds the dispatch
            // runtime. A null baseInvoker gives a null method.
            _method = GetMethod(baseInvoker);
        }

        public virtual object[] AllocateInputs()
        {
            return _baseInvoker.AllocateInputs();
        }

        public virtual object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            // "Invoke" is used as the log name when no method was found.
            string name = _method != null ? _method.Name : "Invoke";
            _logger.Entry(name);
            try
            {
                object result = _baseInvoker.Invoke(instance, inputs, out outputs);
                _logger.Exit(name);
                return result;
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                _logger.Error(string.Format("Operation {0} failed", name), ex.InnerException);
                // Rethrows the inner exception with its original stack trace kept, so fault
                // handling sees, for example, an ArgumentException rather than the reflection
                // wrapper.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            catch (Exception ex)
            {
                // When wrappers are nested, as when OnOpening wraps an invoker already wrapped in
                // InitializeRuntime, each layer logs the same failure.
                _logger.Error(string.Format("Operation {0} failed", name), ex);
                throw;
            }
        }

        public virtual IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            // The async path gets no logging and no TargetInvocationException unwrapping.
            return _baseInvoker.InvokeBegin(instance, inputs, callback, state);
        }

        public virtual object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            return _baseInvoker.InvokeEnd(instance, out outputs, result);
        }

        public virtual bool IsSynchronous
        {
            get { return _baseInvoker.IsSynchronous; }
        }

        /// <summary>
        /// The framework's invokers keep the method to themselves: it is read from the wrapper
        /// chain, else from the invoker's own MethodInfo or OperationDescription member.
        /// </summary>
        private static MethodInfo GetMethod(IOperationInvoker invoker)
        {
            // A wrapper around a wrapper reuses the inner one's method, so reflection runs only
            // against the innermost framework invoker.
            var wrapper = invoker as OperationInvoker;
            if (wrapper != null)
                return wrapper._method;
            if (invoker == null)
                return null;

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Each type in the chain is walked with DeclaredOnly, because GetFields on a derived
            // type does not return its base classes' private fields.
            for (Type type = invoker.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags | BindingFlags.DeclaredOnly))
                {
                    // The lambda defers GetValue until the member's declared type matches, so
                    // unrelated fields and getters are never read.
                    MethodInfo method = FromMember(field.FieldType, () => field.GetValue(invoker));
                    if (method != null)
                        return method;
                }
                foreach (PropertyInfo property in type.GetProperties(flags | BindingFlags.DeclaredOnly))
                {
                    // Indexers are skipped because GetValue with null index arguments would throw
                    // for them.
                    if (property.GetIndexParameters().Length > 0)
                        continue;
                    MethodInfo method = FromMember(property.PropertyType, () => property.GetValue(invoker, null));
                    if (method != null)
                        return method;
                }
            }
            return null;
        }

        private static MethodInfo FromMember(Type memberType, Func<object> value)
        {
            // The check uses the member's declared type, so a field declared as object that holds
            // a MethodInfo is not found.
            if (typeof(MethodInfo).IsAssignableFrom(memberType))
                return value() as MethodInfo;
            if (typeof(OperationDescription).IsAssignableFrom(memberType))
            {
                var operation = value() as OperationDescription;
                if (operation != null)
                    return operation.SyncMethod ?? operation.TaskMethod ?? operation.BeginMethod;
            }
            return null;
        }
    }
}
