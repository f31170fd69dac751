/*
 * Event arguments that carry an ICancelable object, which a handler can read or replace. The class
 * has no cancel flag of its own.
 */
using System;
namespace IXVEVO.PC.BL.EventArguments
{
    public class CancelableEventArgs : EventArgs
    {
        private ICancelable _cancelableObj;

        public CancelableEventArgs(ICancelable cancelableObj)
        {
            _cancelableObj = cancelableObj;
        }

        public ICancelable CancelableObj
        {
            get { return _cancelableObj; }
            set { _cancelableObj = value; }
        }
    }
}
