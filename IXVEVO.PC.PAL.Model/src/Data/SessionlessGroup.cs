namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// Pages of sessionless traffic driven together by Vusers virtual users with Pacing seconds.
    /// </summary>
    public class SessionlessGroup
    {
        public int[] Pages { get; set; }
        public int Vusers { get; set; }
        public int Pacing { get; set; }
    }
}
