/*
 * Reports that no run configuration exists for a run, using either a caller's message or a
 * localized template.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Globalization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
	/// <summary>
	/// Serialiable exception. Thrown whenever a particular run configuration does not exist.
	/// </summary>
	[System.Serializable]
	public class MissingRunConfigurationException : LoadTestException
	{
		/// <summary>
		/// Builds the message by inserting runID into the localized template from
		/// ResourceManager.ExceptionMessages with string.Format. For run 42, the template text
		/// comes out with 42 in place of its placeholder.
		/// </summary>
		public MissingRunConfigurationException(int runID)
			: base(string.Format(ResourceManager.ExceptionMessages[StringKey.strMissingRunConfigurationOEx], runID))
		{
		} 

		public MissingRunConfigurationException(string message) 
			: base(message)
		{
		}

		public MissingRunConfigurationException(string message, System.Exception inner) 
			: base(message, inner)
		{
		}

		protected MissingRunConfigurationException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}
}
