namespace IXVEVO.PC.Activation.Runtime
{
    /// <summary>
    /// Flow end event handler delegate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void FlowEndEventHandler(object sender, FlowEndEventArgs e);
    
}
