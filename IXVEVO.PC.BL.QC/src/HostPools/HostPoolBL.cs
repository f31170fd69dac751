/*
 * Host pool business logic. The generic EntityBL base does all the work, bound to the HostPool
 * resource type and to the "host-pools" collection name passed to it.
 */
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.QC.HostPools
{
	public class HostPoolBL : EntityBL<IXVEVO.PC.BL.HostPools.IHostPool, HostPool>, IXVEVO.PC.BL.HostPools.IHostPoolBL	 {
		public HostPoolBL():base("host-pools")
		{
		}
	}
}
