/*
 * Declares the handler signature for ActivitiesStatusMap's ActivityUpdate event.
 */
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Activation.Runtime
{
    public delegate void ActivityUpdateEventHandler(object sender, ActivityUpdateEventArgs e);

}
