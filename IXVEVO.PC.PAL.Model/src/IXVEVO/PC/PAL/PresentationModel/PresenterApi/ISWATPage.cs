/*
 * A page's name, share and average response time, all settable.
 */
using System;


namespace IXVEVO.PC.PAL.PresentationModel.PresenterApi
{
    public interface ISWATPage
    {
        String Name { get; set; }
        double Share { get; set; }
        double AvgResponseTime { get; set; }
        
    }
}
