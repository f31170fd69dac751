/*
 * Owns one COM object reference and releases it through Marshal.ReleaseComObject on Dispose or
 * finalization, whichever comes first. Access through ComInstance or the implicit cast throws
 * ObjectDisposedException once the reference has been released.
 */
namespace IXVEVO.PC.Platform.Common
{
  using System;
  using System.Runtime.InteropServices;

  public class ComWrapper<T> : IDisposable where T : class
  {
    public ComWrapper(T comInstance)
    {
      Check.NotNull(comInstance, "comInstance");

      this.m_ComInstance = comInstance;
    }

    public T ComInstance
    {
      get
      {
        VerifyObjectState();
        return this.m_ComInstance;
      }
    }

    #region Helper Methods

    private void VerifyObjectState()
    {
      if (this.m_ComInstance == null)
      {
        throw new ObjectDisposedException("Underlying COM Instance");
      }
    }

    #endregion

    #region IDispose Implementation

    /// <summary>
    /// Destructor.
    /// </summary>
    ~ComWrapper()
    {
      DisposeCore();
    }

    /// <summary>
    /// Releases the underlying COM instance.
    /// </summary>
    public void Dispose()
    {
      DisposeCore();

      // The reference is already released here, so the finalizer would have nothing left to do.
      GC.SuppressFinalize(this);
    }

    private void DisposeCore()
    {
      if (m_ComInstance != null)
      {
        Marshal.ReleaseComObject(m_ComInstance);
        // Clearing the field makes a second Dispose or a later finalizer a no-op, and makes
        // VerifyObjectState throw.
        m_ComInstance = default(T);
      }
    }

    #endregion

    #region Operators

    /// <summary>
    /// Implicit cast operator returning the wrapped COM instance.
    /// </summary>
    /// <param name="wrapper">The wrapper.</param>
    /// <returns></returns>
    public static implicit operator T(ComWrapper<T> wrapper)
    {
      wrapper.VerifyObjectState();
      Check.NotNull(wrapper, "wrapper");
      return wrapper.m_ComInstance;
    }


    /// <summary>
    /// Each conversion creates a new wrapper, so each wrapper made this way calls ReleaseComObject
    /// once on the same instance when it is disposed or finalized.
    /// </summary>
    public static implicit operator ComWrapper<T>(T comInstance)
    {
      Check.NotNull(comInstance, "comInstance");
      return new ComWrapper<T>(comInstance);
    }

    #endregion


    #region Fields

    T m_ComInstance;

    #endregion
  }
}
