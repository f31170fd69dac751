/*
 * Guard helpers that check a condition on an argument and throw when it fails. Most checks reduce
 * to a bool and pass it to IsTrue<TException>, which builds the exception by reflection so callers
 * can pick the ArgumentException subtype. Comparison checks use IComparable<TValue>.CompareTo and
 * default to ArgumentOutOfRangeException, while plain IsTrue and IsFalse default to
 * ArgumentException. The two-argument NotNull, IsIndexBetween, FileExists and DirectoryExists
 * throw their exceptions directly. The class keeps no state beyond its constant message texts.
 */
namespace IXVEVO.PC.Platform.Common
{
  using System;
  using System.IO;

  /// <summary>
  /// Argument checks that run in every build. Each failure throws, and the generic overloads let
  /// callers choose the ArgumentException subtype.
  /// </summary>
  public static class Check
  {
    /// <summary>
    /// Appended to the parameter name, so NotNull(x, "id") reports "id cannot be null!".
    /// </summary>
    const string ObjectNullErrorMessage = " cannot be null!";
    /// <summary>
    /// Used as the parameter name by the overloads that take none, so the exception still names
    /// something.
    /// </summary>
    const string DefaultParamName = "<value>";
    const string StringNullOrEmptyErrorMessage = "The string cannot be null nor empty!";
    const string FileNotFoundErrorMessage = "The specified file was not found.";
    const string DirectoryNotFoundErrorMessage = "The specified directory was not found.";

    /// <summary>
    /// Only an empty or null string fails; a string of spaces passes this check.
    /// </summary>
    public static void NotNullNorEmpty(string value, string paramName)
    {
      bool condition = String.IsNullOrEmpty(value);
      // Null and empty strings are rejected the same way, with an ArgumentException that carries
      // the fixed message.
      IsFalse(condition, paramName, StringNullOrEmptyErrorMessage);
    }

    /// <summary>
    /// Throws directly instead of going through IsTrue, so the message is built from the parameter
    /// name rather than passed in.
    /// </summary>
    public static void NotNull(object obj, string paramName)
    {
      if (obj == null)
      {
        // With a null paramName the message starts with "<value>", but the exception's ParamName
        // stays null.
        string message = (paramName ?? DefaultParamName) + ObjectNullErrorMessage;
        throw new ArgumentNullException(paramName, message);
      }
    }

    /// <summary>
    /// A null here throws ArgumentNullException with ParamName "&lt;value&gt;" and the message
    /// "&lt;value&gt; cannot be null!".
    /// </summary>
    public static void NotNull(object obj)
    {
      NotNull(obj, DefaultParamName);
    }

    public static void NotNull(object obj, string paramName, string message)
    {
      // This goes through the generic path, which passes paramName first and the message second to
      // this constructor.
      IsTrue<ArgumentNullException>(obj != null, paramName, message);
    }

    /// <summary>
    /// Negates the condition and delegates, so it fails when the condition is true and throws
    /// ArgumentException.
    /// </summary>
    public static void IsFalse(bool condition, string paramName, string message)
    {
      IsTrue(!condition, paramName, message);
    }

    /// <summary>
    /// Same inversion as the non-generic overload, but the caller chooses the exception type.
    /// </summary>
    public static void IsFalse<TException>(bool condition, string paramName, string message)
        where TException : ArgumentException
    {
      IsTrue<TException>(!condition, paramName, message);
    }

    public static void IsFalse(bool condition, string paramName)
    {
      // A null message becomes an empty string when the exception is built.
      IsFalse(condition, paramName, null);
    }

    /// <summary>
    /// A failure gives an ArgumentException named "&lt;value&gt;" with an empty message.
    /// </summary>
    public static void IsTrue(bool condition)
    {
      IsTrue(condition, DefaultParamName);
    }

    /// <summary>
    /// The message stays null here and becomes an empty string inside the generic IsTrue.
    /// </summary>
    public static void IsTrue(bool condition, string paramName)
    {
      IsTrue(condition, paramName, null);
    }

    public static void IsTrue(bool condition, string paramName, string message)
    {
      // Fixes the exception type to ArgumentException, the default for every non-generic IsTrue
      // and IsFalse overload.
      IsTrue<ArgumentException>(condition, paramName, message);
    }

    public static void IsTrue<TException>(bool condition, string paramName, string message)
        where TException : ArgumentException
    {
      if (!condition)
      {
        // Empty rather than null, so the exception is always built with an explicit string.
        message = message ?? string.Empty;

        // TException must have a public constructor taking the message and paramName strings.
        // ArgumentException and ArgumentOutOfRangeException take different parameter orders
        // for this pair, so the mapping depends on the type. A type without such a constructor
        // throws MissingMethodException here.
        bool paramNameFirst = typeof(TException) == typeof(ArgumentNullException) ||
            typeof(TException) == typeof(ArgumentOutOfRangeException);
        // The created object is always an instance of TException, so the "as" cast never yields
        // null here.
        TException argumentException = Activator.CreateInstance(typeof(TException),
            paramNameFirst ? new object[] { paramName, message } : new object[] { message, paramName }) as TException;
        // Throwing a fresh instance gives the exception a stack trace that starts inside Check,
        // not at the caller.
        throw argumentException;
      }
    }

    /// <summary>
    /// Uses "&lt;value&gt;" as the parameter name and no message, and throws
    /// ArgumentOutOfRangeException on failure.
    /// </summary>
    public static void IsBetween<TValue>(TValue value, TValue lowerBound, TValue upperBound)
        where TValue : IComparable<TValue>
    {
      IsBetween<TValue>(value, lowerBound, upperBound, DefaultParamName);
    }

    public static void IsBetween<TValue>(TValue value, TValue lowerBound, TValue upperBound, string paramName)
        where TValue : IComparable<TValue>
    {
      IsBetween<TValue>(value, lowerBound, upperBound, paramName, null);
    }

    public static void IsBetween<TValue>(TValue value, TValue lowerBound, TValue upperBound, string paramName,
        string message)
        where TValue : IComparable<TValue>
    {
      // The non-generic range checks all end in ArgumentOutOfRangeException; callers needing
      // another subtype use the two-type-parameter overload.
      IsBetween<TValue, ArgumentOutOfRangeException>(value, lowerBound, upperBound, paramName, message);
    }

    public static void IsBetween<TValue, TException>(TValue value, TValue lowerBound, TValue upperBound,
        string paramName, string message)
        where TValue : IComparable<TValue>
        where TException : ArgumentException
    {
      // Both bounds are inclusive. For example, with bounds 1 and 10, the values 1 and 10 pass and
      // 11 fails.
      bool condition = value.CompareTo(lowerBound) >= 0 && value.CompareTo(upperBound) <= 0;
      IsTrue<TException>(condition, paramName, message);
    }

    /// <summary>
    /// Passes a null parameter name, like IsGreaterThanOrEqualTo, while IsBetween, IsGreaterThan
    /// and IsLessThan pass "&lt;value&gt;".
    /// </summary>
    public static void IsLessThanOrEqualTo<TValue>(TValue value, TValue upperBound)
        where TValue : IComparable<TValue>
    {
      IsLessThanOrEqualTo<TValue>(value, upperBound, null);
    }

    public static void IsLessThanOrEqualTo<TValue>(TValue value, TValue upperBound, string paramName)
        where TValue : IComparable<TValue>
    {
      IsLessThanOrEqualTo<TValue>(value, upperBound, paramName, null);
    }

    public static void IsLessThanOrEqualTo<TValue>(TValue value, TValue upperBound, string paramName, string message)
        where TValue : IComparable<TValue>
    {
      IsLessThanOrEqualTo<TValue, ArgumentOutOfRangeException>(value, upperBound, paramName, message);
    }

    public static void IsLessThanOrEqualTo<TValue, TException>(TValue value, TValue upperBound, string paramName,
        string message)
        where TValue : IComparable<TValue>
        where TException : ArgumentException
    {
      // Equality passes. For example, with an upper bound of 5, the value 5 passes and 6 fails.
      bool condition = value.CompareTo(upperBound) <= 0;
      IsTrue<TException>(condition, paramName, message);
    }

    public static void IsGreaterThanOrEqualTo<TValue>(TValue value, TValue lowerBound) where TValue : IComparable<TValue>
    {
      // Passes a null paramName, unlike IsGreaterThan, which passes "<value>".
      IsGreaterThanOrEqualTo<TValue>(value, lowerBound, null);
    }

    public static void IsGreaterThanOrEqualTo<TValue>(TValue value, TValue lowerBound, string paramName)
        where TValue : IComparable<TValue>
    {
      IsGreaterThanOrEqualTo<TValue>(value, lowerBound, paramName, null);
    }

    public static void IsGreaterThanOrEqualTo<TValue>(TValue value, TValue lowerBound, string paramName, string message)
        where TValue : IComparable<TValue>
    {
      IsGreaterThanOrEqualTo<TValue, ArgumentOutOfRangeException>(value, lowerBound, paramName, message);
    }

    public static void IsGreaterThanOrEqualTo<TValue, TException>(TValue value, TValue lowerBound, string paramName,
        string message)
        where TValue : IComparable<TValue>
        where TException : ArgumentException
    {
      // Equality passes. For example, with a lower bound of 0, the value 0 passes and -1 fails.
      bool condition = value.CompareTo(lowerBound) >= 0;
      IsTrue<TException>(condition, paramName, message);
    }

    public static void IsGreaterThan<TValue>(TValue value, TValue lowerBound)
        where TValue : IComparable<TValue>
    {
      IsGreaterThan<TValue>(value, lowerBound, DefaultParamName);
    }

    public static void IsGreaterThan<TValue>(TValue value, TValue lowerBound, string paramName)
        where TValue : IComparable<TValue>
    {
      IsGreaterThan<TValue>(value, lowerBound, paramName, null);
    }

    public static void IsGreaterThan<TValue>(TValue value, TValue lowerBound, string paramName, string message)
        where TValue : IComparable<TValue>
    {
      IsGreaterThan<TValue, ArgumentOutOfRangeException>(value, lowerBound, paramName, message);
    }

    public static void IsGreaterThan<TValue, TException>(TValue value, TValue lowerBound, string paramName,
        string message)
        where TValue : IComparable<TValue>
        where TException : ArgumentException
    {
      // Strict comparison, so a value equal to the bound fails. For example, with a lower bound of
      // 0, the value 0 fails and 1 passes.
      bool condition = value.CompareTo(lowerBound) > 0;
      IsTrue<TException>(condition, paramName, message);
    }

    public static void IsLessThan<TValue>(TValue value, TValue upperBound)
        where TValue : IComparable<TValue>
    {
      IsLessThan<TValue>(value, upperBound, DefaultParamName);
    }

    public static void IsLessThan<TValue>(TValue value, TValue upperBound, string paramName)
        where TValue : IComparable<TValue>
    {
      IsLessThan<TValue>(value, upperBound, paramName, null);
    }

    public static void IsLessThan<TValue>(TValue value, TValue upperBound, string paramName, string message)
        where TValue : IComparable<TValue>
    {
      IsLessThan<TValue, ArgumentOutOfRangeException>(value, upperBound, paramName, message);
    }

    public static void IsLessThan<TValue, TException>(TValue value, TValue upperBound, string paramName,
        string message)
        where TValue : IComparable<TValue>
        where TException : ArgumentException
    {
      // Strict comparison, so a value equal to the bound fails. For example, with an upper bound
      // of 10, the value 10 fails and 9 passes.
      bool condition = value.CompareTo(upperBound) < 0;
      IsTrue<TException>(condition, paramName, message);
    }

    /// <summary>
    /// Inclusive on both ends. Throws IndexOutOfRangeException instead of an ArgumentException, so
    /// it cannot be swapped with IsBetween without changing what callers catch.
    /// </summary>
    public static void IsIndexBetween<TValue>(TValue value, TValue lowerBound, TValue upperBound, string message)
        where TValue : IComparable<TValue>
    {
      // Uses the same inclusive test as IsBetween. For example, with bounds 0 and 4, the value 4
      // passes and 5 fails.
      bool condition = value.CompareTo(lowerBound) >= 0 && value.CompareTo(upperBound) <= 0;
      if (!condition)
      {
        // Only the message is passed; no parameter name is attached, unlike the ArgumentException
        // paths.
        throw new IndexOutOfRangeException(message);
      }
    }

    /// <summary>
    /// File.Exists also returns false for a null or empty path and for a path that names a
    /// directory, so each of these throws.
    /// </summary>
    public static void FileExists(string path)
    {
      bool condition = File.Exists(path);
      if (!condition)
        throw new FileNotFoundException(FileNotFoundErrorMessage, path);
    }

    /// <summary>
    /// Directory.Exists returns false for a null, empty or file path, so each of these throws.
    /// </summary>
    public static void DirectoryExists(string path)
    {
      bool condition = Directory.Exists(path);
      if (!condition)
        throw new DirectoryNotFoundException(DirectoryNotFoundErrorMessage);
    }
  }
}
