namespace IXVEVO.PC.BL.Api.Attributes
{
    /// <summary>
    /// Odata buisnesslogic description's representations 
    /// </summary>
    public enum EnumRepresentations
    {
        /// <summary>
        /// Represented by simple text - string.
        /// </summary>
        Text,
        /// <summary>
        /// Represended by integer number.
        /// </summary>
        Numerical,
        /// <summary>
        /// Represented by a list of names. In the odata description, the first part will reference a named-value based list functionality.
        /// </summary>
        ListNamesBased
    }



}
