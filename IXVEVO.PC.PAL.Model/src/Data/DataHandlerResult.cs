using System.Runtime.Serialization;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// Result of a data handler's last HandleData call (IDataHandler.GetResult).
    /// </summary>
    [DataContract]
    public class DataHandlerResult
    {
    }
}
