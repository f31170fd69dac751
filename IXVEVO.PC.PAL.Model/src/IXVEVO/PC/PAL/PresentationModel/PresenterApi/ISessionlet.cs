/*
 * Read-only session id with int Pages and double Ratios arrays.
 */
using System;

namespace IXVEVO.PC.PAL.PresentationModel.PresenterApi
{
    public interface ISessionlet
    {
        String SessionId { get; }
        int[] Pages { get; }
        double[] Ratios { get; }
    }
}
