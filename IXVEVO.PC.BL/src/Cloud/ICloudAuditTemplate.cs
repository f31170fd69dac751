/*
 * Defines the fields of a cloud audit template as an entity: the account, credit, image and image
 * id, installation, name, purpose, type and type id, and an optional version stamp.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Cloud
{
    public interface ICloudAuditTemplate : IEntity
    {
        string Account
        {
            get;
            set;
        }

        /// <summary>
        /// Credit is a plain double here, but in ICloudAuditOperations it is double?, so a template
        /// always has a credit value.
        /// </summary>
        double Credit
        {
            get;
            set;
        }

        string Image
        {
            get;
            set;
        }

        string ImageId
        {
            get;
            set;
        }

        string Installation
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }

        string Purpose
        {
            get;
            set;
        }

        string Type
        {
            get;
            set;
        }

        string TypeId
        {
            get;
            set;
        }

        int? VerStamp
        {
            get;
            set;
        }
    }
}
