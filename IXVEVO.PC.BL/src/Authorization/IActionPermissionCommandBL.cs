/*
 * Answers whether the action described by the given input is allowed.
 */
using IXVEVO.PC.BL.Commands;

namespace IXVEVO.PC.BL.Authorization
{
    public interface IActionPermissionCommandBL
    {
        bool IsActionAllowed(IActionAllowed input);
    }
}
