namespace IXVEVO.PC.BL.Authentication
{
    /// <summary>
    /// Result of a log-in attempt
    /// </summary>
    public enum LoginResult
    {
        /// <summary>
        /// Came back from server successfully
        /// </summary>
        Success = 0,

        /// <summary>
        /// Not valid user name or password
        /// </summary>
        UnAuthorized = 1,

        /// <summary>
        /// The server is down
        /// </summary>
        ServerUnavailable = 2,

        /// <summary>
        /// An internal error happened while data transfer
        /// </summary>
        GeneralError = 3
    }
}
