/*
 * Defines a named cloud account entity with an account id, provider, description, nullable create
 * and delete times, and a required integer version stamp.
 */
using System;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.CloudAccount
{
    public interface ICloudAccount : INamedEntity
    {
        int AccountID
        {
            get;
            set;
        }

        DateTime? CreateTime
        {
            get;
            set;
        }

        DateTime? DeleteTime
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        string Provider
        {
            get;
            set;
        }

        int VerStamp
        {
            get;
            set;
        }
    }
}
