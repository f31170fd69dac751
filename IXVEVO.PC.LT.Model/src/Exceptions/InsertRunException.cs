using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
	/// <summary>
	/// Thrown due to problems in inserting run. 
	/// </summary>
	[System.Serializable]
	public class InsertRunException : PCServiceException
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public InsertRunException()
		{ }

		/// <summary>
		/// Cloning constructor.
		/// </summary>
		/// <param name="message">Error message</param>
		public InsertRunException(string message) : base(message)
		{ }

		/// <summary>
		/// Cloning constructor.
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="innerException">Inner Exception.</param>
		public InsertRunException(string message, System.Exception innerException) : base(message, innerException)
		{ }

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		/// <param name="info">Serialization information.</param>
		/// <param name="context">Serialization Context.</param>
		protected InsertRunException(SerializationInfo info, StreamingContext context) : base(info, context)
		{ }


		/// <summary>
		/// Overriden for returning the type of the data contract that is used for fault communication.
		/// Must be overriden in each sub-class.
		/// </summary>
		/// <returns>type of the data contract that is used for fault communication</returns>
		protected override System.Type GetDataContractType()
		{
			// Each fault-mapped subclass overrides this so the exception is sent to the client as
			// its own fault contract instead of the base class's.
			return typeof(InsertPCRunFault);
		}
	}
}
