using System;
using IXVEVO.PC.Activation.Exceptions;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Activation.Utils
{
    internal class Helper
    {
        #region loggin

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Helper));
        
        #endregion

        #region Util methods

        /// <summary>
        /// Wrap event invoke process by try catch sentence to avoid exception crashing 
        /// the activation 
        /// </summary>
        /// <param name="action"></param>
        internal static void SafeRaiseEvent(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (ActivationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.Error("Failur on client handling event", ex);
            }
        }
        #endregion
    }
}
