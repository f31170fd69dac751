/*
 * A PCException that records the run state found and the state expected. Its message comes from a
 * localized format string that receives the expected state as argument 0 and the current state as
 * argument 1. When several states are acceptable, the message lists all of them, but
 * ExpectedRunState keeps only the first.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Globalization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// InvalidRunStateException contains the invalid run state 
    /// </summary>
    [Serializable()]
    public class InvalidRunStateException : PCException
    {
        /// <summary>
        /// current run state.
        /// </summary>
        private RunStatus _currentState;       
       
        /// <summary>
        /// Expected run state.
        /// </summary>
        private RunStatus _expectedRunState;

        public RunStatus CurrentState
        {
            get { return _currentState; }
            set { _currentState = value; }
        }

        public RunStatus ExpectedRunState
        {
            get { return _expectedRunState; }
            set { _expectedRunState = value; }
        }

        /// <summary>
        /// Leaves both states at the RunStatus default and sets no message.
        /// </summary>
        public InvalidRunStateException()
        { }

        public InvalidRunStateException(RunStatus currentState, RunStatus expectedState)
            : base ( string.Format(ResourceManager.ExceptionMessages[StringKey.ExceptionInvalidRunState], expectedState, currentState))
        {
            _currentState = currentState;
            _expectedRunState = expectedState;
        }

        /// <summary>
        /// expectedStates needs at least one element. GetRunStates and the assignment below both
        /// read index 0, so an empty array throws IndexOutOfRangeException before the exception
        /// object is complete.
        /// </summary>
        public InvalidRunStateException(RunStatus currentState, RunStatus[] expectedStates): base ( string.Format(ResourceManager.ExceptionMessages[StringKey.ExceptionInvalidRunState], GetRunStates(expectedStates), currentState))
        {
            _currentState = currentState;          
            _expectedRunState = expectedStates[0];
        }

        public InvalidRunStateException(string message)
            : base(message)
        { }

        public InvalidRunStateException(string message, Exception inner)
            : base(message, inner)
        { }

        protected InvalidRunStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// Static because it is called inside the base-constructor argument, where instance members
        /// cannot be used. It joins the states with " or ", so {A, B, C} gives "A or B or C" and a
        /// single state gives just its name.
        /// </summary>
        private static string GetRunStates(RunStatus[] states)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(states[0]);

            for (int i = 1; i < states.Length; i++)
            {
                sb.Append(" or ").Append(states[i]);
            }

            return sb.ToString();
        }

       
      
    }
}
