/*
 * Maps an attachment's id, name, description, last-modified time and file size to REST field names
 * through attributes, under the resource type name "Attachment"; the id is read-only and Data has
 * no field name.
 */
using IXVEVO.PC.BL;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;
using System.IO;

namespace IXVEVO.PC.Rest
{
    class AttachmentResource : Resource, IAttachment
    {
        public AttachmentResource()
            : base("Attachment")
        {
        }

        [ReadOnlyProperty]
        [FieldName("id")]
        public int ID { get; set; }

        [FieldName("name")]
        public string Name { get; set; }

        [FieldName("description")]
        public string Description { get; set; }

        [FieldName("last-modified")]
        public DateTime LastModified { get; set; }

        public Stream Data { get; set; }

        [FieldName("file-size")]
        public long FileSize { get; set; }
    }
}
