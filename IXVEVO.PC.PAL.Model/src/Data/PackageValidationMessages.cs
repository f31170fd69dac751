/*
 * Outcomes of checking a package's directories in the zip against its manifest; each member
 * serializes to XML under its own name.
 */
namespace IXVEVO.PC.PAL.Model.Data
{
    public enum PackageValidationMessages
    {
        [System.Xml.Serialization.XmlEnum]
        DirectoryExistsAndNotEmptyInZip,

        [System.Xml.Serialization.XmlEnum]
        DirectoryNotExistInZip,

        [System.Xml.Serialization.XmlEnum]
        DirectoryExistsAndEmptyInZip,

        [System.Xml.Serialization.XmlEnum]
        DirectoryNotExistOrEmptyInManifest,

        [System.Xml.Serialization.XmlEnum]
        DataUndeclaredInManifestAndExistsInZip
    }
}
