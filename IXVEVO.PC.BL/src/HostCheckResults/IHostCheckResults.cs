/*
 * Defines a named entity holding one host check result: its category, instance, machine type,
 * expected and actual values, result, error and date. HostID is a string, while ResultID and
 * CheckSetsId are integers.
 */
using System;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.HostCheckResults
{
    public interface IHostCheckResults : INamedEntity
    {
        string ActualValue
        {
            get;
            set;
        }

        string Category
        {
            get;
            set;
        }

        DateTime Date
        {
            get;
            set;
        }

        string Error
        {
            get;
            set;
        }

        string ExpectedValue
        {
            get;
            set;
        }

        string HostID
        {
            get;
            set;
        }

        string Instance
        {
            get;
            set;
        }

        string Result
        {
            get;
            set;
        }

        int ResultID
        {
            get;
            set;
        }

        string MachineType
        {
            get;
            set;
        }

        /// <summary>
        /// Not nullable, so every result is tied to a check set id.
        /// </summary>
        int CheckSetsId
        {
            get;
            set;
        }
    }
}
