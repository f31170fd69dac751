using System.Runtime.Serialization;

namespace IXVEVO.PC.PAL.Model.Data.Configuration
{
    /// <summary>
    /// An action (page) of a transaction definition.
    /// </summary>
    [DataContract]
    public class ActionDefenition
    {
    }
}
