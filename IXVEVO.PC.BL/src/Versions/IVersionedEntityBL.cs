/*
 * Declares, by entity id, check-in, check-in that keeps the entity checked out, check-out with an
 * optional version, and undo of a check-out.
 */
namespace IXVEVO.PC.BL.Versions
{
    public interface IVersionedEntityBL
    {
        CheckInResult CheckIn(int id, string comment);
        
        CheckInKeepOutResult CheckInKeepOut(int id, string comment);

        CheckOutResult CheckOut(int id, string comment, int? version);

        UndoCheckOutResult UndoCheckOut(int id);
    }
}
