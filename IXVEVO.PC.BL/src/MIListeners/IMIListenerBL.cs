/*
 * Holds the resource type string for MI listeners. It also extends the entity business logic with
 * a list lookup for monitoring listeners and a single lookup for the diagnostics listener.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.MIListeners
{
    public static class MIListenersConsts
    {

        /// <summary>
        /// Because this is a const, its value is compiled into every assembly that references it.
        /// </summary>
        public const string RESOURCE_TYPE_VALUE = "MI Listener";

    }
    public interface IMIListenerBL :
          IEntityBL<IMIListener>,
          ICommandBL,
          IVersionedEntityBL,
          ILockableEntityBL<IMIListener>
    {
        IList<IMIListener> GetMonitoringMIListeners();

        IMIListener GetDiagnosticsMIListener();
    }
}
