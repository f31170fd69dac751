using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Activities
{
    /// <summary>
    /// Delegate for dependency change event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DependencyEventHandler(object sender, DependencyEventArgs e);

    /// <summary>
    /// Delegate for activity error event 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

}
