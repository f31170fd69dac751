using System.Runtime.Serialization;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// A measurement taken at one location (see LocationBasedData).
    /// </summary>
    [DataContract]
    public class LocationMeasurement
    {
    }
}
