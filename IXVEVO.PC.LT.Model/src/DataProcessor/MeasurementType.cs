/*
 * Enumerates four measurement kinds, numbered from zero starting with SIMPLE_MEASUREMENT.
 */
namespace IXVEVO.PC.LT.Model.DataProcessor
{
    public enum MeasurementType
    {
        SIMPLE_MEASUREMENT = 0,
        TRANSACTION,
        TRANSACTION_SUMMARY,
        MONITOR
    }
}
