namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication
{
    /// <summary>
    /// Represent the run maintenance result.
    /// </summary>
    public class RunMaintenanaceResult
    {
        /// <summary>
        /// Initializes a new instance of the RunMaintenanaceResult class.
        /// </summary>
        /// <param name="isSucess">Indicate if the maintenance run succeeded</param>
        /// <param name="description">Human readable description</param>
        public RunMaintenanaceResult(bool isSucess, string description)
        {
            // The properties have public setters, so the values given here can be changed after
            // construction.
            IsSucess = isSucess;
            Description = description;
        }
       
        /// <summary>
        /// Indicate if the maintenance run succeeded.
        /// </summary>
        public bool IsSucess { get; set; }
        
        /// <summary>
        /// Human readable description.
        /// </summary>
        public string Description { get; set; }
    }
}
