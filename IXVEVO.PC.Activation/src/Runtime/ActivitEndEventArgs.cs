/*
 * Declares the handler signature for events that carry EndEventArgs.
 */
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Runtime
{
    public delegate void ActivitEndEventHandler(object sender, EndEventArgs e);
    
}
