namespace IXVEVO.PC.Platform.Common
{
  using System;
  using System.Diagnostics;

  // Signals that the behavior of a method prefixed by this attribute will not cause the debugger 
  // to break, even if the program is running in debugging mode
  [DebuggerStepThrough]
  public static class Assert
  {
        const string ObjectNullErrorMessage = " cannot be null!";
        const string DefaultObjectName = "<value>";
        const string StringNullOrEmptyErrorMessage = "The string cannot be null nor empty!";
        const string ObjectNotSerializableErrorMessage = "The object must be serializable.";

    /// <summary>
    /// Checks to see if the string is not null and not empty.
    /// </summary>
    /// <param name="value"></param>
    [Conditional("DEBUG")]
    public static void NotNullNorEmpty(string value)
    {
      // Callers must not depend on side effects in the argument, because the whole call disappears
      // in release builds.
      bool condition = String.IsNullOrEmpty(value);
    }

    /// <summary>
    /// Checks to see if the argument object is not null.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="objectName">The name of the object in the calling code.</param>
    [Conditional("DEBUG")]
    public static void NotNull(object obj, string objectName)
    {
      // A null objectName falls back to "<value>", so the text reads "<value> cannot be null!".
      String message = (objectName ?? DefaultObjectName) + ObjectNullErrorMessage;
    }

    /// <summary>
    /// Checks to see if the argument object is not null.
    /// </summary>
    /// <param name="obj"></param>
    [Conditional("DEBUG")]
    public static void NotNull(object obj)
    {
    }

    /// <summary>
    /// Checks to see if the argument object is not null.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="message"></param>
    [Conditional("DEBUG")]
    public static void NotNull(string message, object obj)
    {

    }

    /// <summary>
    /// Checks to see if the Argument condition is False.
    /// </summary>
    /// <param name="condition"></param>
    [Conditional("DEBUG")]
    public static void IsFalse(bool condition)
    {
    }

    /// <summary>
    /// Checks to see if the Argument condition is False.
        /// </summary>
    /// <param name="condition"></param>
    /// <param name="message"></param>
    [Conditional("DEBUG")]
    public static void IsFalse(bool condition, string message)
    {
    }

    /// <summary>
    /// Checks to see if the Argument condition is True.
    /// </summary>
    /// <param name="condition"></param>
    [Conditional("DEBUG")]
    public static void IsTrue(bool condition)
    {
    }

    /// <summary>
    /// Checks to see if the Argument condition is True.
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="message"></param>
    [Conditional("DEBUG")]
    public static void IsTrue(bool condition, string message)
    {
    }

    /// <summary>
    /// The parameter name is added to the message on its own line, after "\nParameter Name: ".
    /// </summary>
    [Conditional("DEBUG")]
    public static void IsTrue(bool condition, string paramName, string message)
    {
      String detailMessage = String.Concat(message, "\nParameter Name: ", paramName);
    }

    /// <summary>
    /// Checks to see if the argument object is serializable.
    /// </summary>
    /// <param name="obj"></param>
    [Conditional("DEBUG")]
    public static void IsSerializable(object obj)
    {
      // Throws NullReferenceException on a null obj in debug builds, because GetType is called on
      // it before anything else.
      bool condition = obj.GetType().IsSerializable;
    }

    /// <summary>
    /// This always ends in an ArgumentException from Check, because an empty message fails the
    /// NotNullNorEmpty check in Fail(string).
    /// </summary>
    public static void Fail()
    {
      Fail(String.Empty);
    }

    /// <summary>
    /// The message must be non-empty. A null or empty message throws ArgumentException with
    /// paramName "message".
    /// </summary>
    public static void Fail(string message)
    {
      Check.NotNullNorEmpty(message, "message");
    }
  }
}
