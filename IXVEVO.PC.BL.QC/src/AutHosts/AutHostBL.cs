/*
 * Binds AutHost to the "aut-hosts" collection through the generic EntityBL base and exposes it as
 * IAutHostBL.
 */
using IXVEVO.PC.BL.AutHosts;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.AutHosts
{
  public class AutHostBL : EntityBL<IAutHost, AutHost>, IAutHostBL
  {
    public AutHostBL()
      : base("aut-hosts")
    {

    }
  }
}
