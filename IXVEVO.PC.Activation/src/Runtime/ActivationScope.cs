/*
 * Makes a context current on this thread for the lifetime of a using block. On Dispose it removes
 * that context and restores the one that was current before, so scopes can nest.
 */
using System;

namespace IXVEVO.PC.Activation.Runtime
{
    /// <summary>
    /// Activation Scope public class used in using statement 
    /// </summary>
    public class ActivationScope : IDisposable
    {
        #region Members

        private readonly String _uId;

        private readonly IContext _outerContext;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Each unnamed scope gets a fresh GUID and so its own context.
        /// </summary>
        public ActivationScope()
            : this(Guid.NewGuid().ToString())
        {
        }

        public ActivationScope(String uId)
        {
            _uId = uId;
            _outerContext = ActivationEnvironment.InsureActivationContext(uId);
        }

        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            ActivationEnvironment.RemoveContext(_uId, _outerContext);
        }
        #endregion
    }
}
