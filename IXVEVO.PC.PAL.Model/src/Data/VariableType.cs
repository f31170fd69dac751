/*
 * Variable kinds: password, username, frequency, host, or NA.
 */
namespace IXVEVO.PC.PAL.Model.Data
{
    public enum VariableType
    {
        Password,
        Username,
        Frequency,
        Host,
        NA
    }
}
