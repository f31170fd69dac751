namespace IXVEVO.PC.BL.PCServers
{
    // Enriched interfaces of base mail details "derived" entity
    //
    public interface IMailDetails
    {
        /// <summary>
        /// Mail settings are exposed read from the server entity rather than stored as an entity of
        /// their own.
        /// </summary>
        string Format { get; set; }

        string MessageCharSet { get; set; }

        string Protocol { get; set; }

        string ServerHost { get; set; }

        int ServerPort { get; set; }
    }
}
