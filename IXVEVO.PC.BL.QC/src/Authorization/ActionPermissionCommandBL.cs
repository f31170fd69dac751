/*
 * Asks the "action-permission" command endpoint whether an action is allowed. It resolves a fresh
 * IActionAllowed, passes it to Execute as the result object, and then returns its HasPermission.
 */
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.Authorization
{
  public class ActionPermissionCommandBL : CommandBL, IActionPermissionCommandBL
  {
    public ActionPermissionCommandBL()
      : base("action-permission")
    {
    }

    public bool IsActionAllowed(IActionAllowed input)
    {
      var result = BLRegistry.Resolve<IActionAllowed>();
      Execute("isactionallowed", input, result);
      return result.HasPermission;
    }
  }
}
