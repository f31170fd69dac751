namespace IXVEVO.PC.BL.Api
{

    /// <summary>
    /// Execute Command base operations
    /// </summary>
    public interface ICommandBL
    {
        #region base methods

        /// <summary>
        /// Executes a command
        /// </summary>
        /// <param name="command">Command's name</param>
        /// <param name="input">Command's input</param>
        /// <param name="output">Command's output</param>
        void Execute(string command, object input, object output);
        /// <summary>
        /// Executes a command
        /// </summary>
        /// <param name="command">Command's name</param>
        /// <param name="input">Command's input</param>
        /// <param name="output">Command's output</param>
        /// <param name="id">Entity's Id</param>
        void Execute(string command, object input, object output,int id);

        /// <summary>
        /// Executes a command. This method make a direct "restSuffix" call and invokes "command".
        /// Used for supporting commands such as ExportRequirementDoc.
        /// </summary>
        /// <param name="restSuffix"> The restSuffix used to call the wanted command only in a Json format</param>
        /// <param name="command">Command's name</param>
        void ExecuteJsonCommand(string restSuffix, string command);

        #endregion
    }
}
