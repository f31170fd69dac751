namespace IXVEVO.PC.ServiceModel
{
    /// <summary>
    /// Define error eventHandler.
    /// </summary>
    /// <param name="sender">Sender of an event</param>
    /// <param name="e">Error event arguments</param>
    public delegate void ErrorEventHandler(object sender, FailureEventArgs e);
}
