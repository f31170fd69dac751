namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration
{
    /// <summary>
    /// Represents the available bindings.
    /// </summary>
    public enum Bindings
    {
        /// <summary>
        /// Represents the net.pipe binding.
        /// </summary>
        NetNamedPipeBinding = 0,
        /// <summary>
        /// Represents the mex/net.pipe binding.
        /// </summary>
        MexNetNamedPipeBinding = 1,
    }
}
