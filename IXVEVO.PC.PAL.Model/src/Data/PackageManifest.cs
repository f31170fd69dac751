namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// Manifest of a data-set package, read with XmlSerializer from the data set's configuration
    /// blob.
    /// </summary>
    public class PackageManifest
    {
    }
}
