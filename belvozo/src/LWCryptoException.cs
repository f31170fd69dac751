/// <summary>
/// Simple Crypto exception.
/// </summary>
namespace belvozo
{
  using System;

  public class LWCryptoException : Exception
  {
    /// <summary>
    /// Keeps the caught exception as InnerException, so the original failure stays visible.
    /// </summary>
    public LWCryptoException(string message, Exception e) : base(message, e)
    {
    }

    /// <summary>
    /// Use when no underlying exception caused the error.
    /// </summary>
    public LWCryptoException(string message) : base(message)
    {
    }
  }
}
