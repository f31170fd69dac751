/*
 * SWAT states with explicit values 0 to 4, fixing each stored number.
 */
namespace IXVEVO.PC.PAL.Model
{
    public enum PALSWATState
    {
        SWATNotAvaliable = 0,
        SWATAvaliable =1,
        SWATAnalyzing =2,
        SWATReady=3,
        SWATError=4
    }
}
