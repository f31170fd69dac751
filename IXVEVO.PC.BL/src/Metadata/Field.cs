/*
 * Metadata describing one field, with its flags, label, optional list id, names, size and type,
 * plus Fields, a list of them.
 */
namespace IXVEVO.PC.BL.Metadata
{
    public class Field
    {
        public bool IsHistory { get; set; }

        public bool IsRequired { get; set; }

        public bool IsSystem { get; set; }

        public bool IsVerify { get; set; }

        public bool IsVirtual { get; set; }

        public string Label { get; set; }

        public int? ListId { get; set; }

        public string Name { get; set; }

        public string PhysicalName { get; set; }

        public int Size { get; set; }

        public string Type { get; set; }
    }

    /// <summary>
    /// Adds nothing to List&lt;Field&gt; beyond giving the list its own type name.
    /// </summary>
    public class Fields : System.Collections.Generic.List<Field> { }
}
