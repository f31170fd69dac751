/*
 * Seven serializable host roles numbered 0 to 6 in declaration order, LG being the default.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum HostPurpose
    {
        LG,
        LGPlusController,
        LGPlusDataProcessor,
        LGPlusControllerPlusDataProcessor,
        ControllerOnly,
        DataProcessor,
        ControllerPlusDataProcessor
    }
}
