/*
 * Holds one object for a using block and, on Dispose, passes it to Marshal.ReleaseComObject when
 * it is a COM object.
 */
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.PC.Common.InteropServices
{
    /// <summary>
    /// Releases a COM object when the scope ends.
    /// </summary>
    public class ComObjectScope : IDisposable
    {
        private object _comObject;

        public ComObjectScope(object comObject)
        {
            _comObject = comObject;
        }

        public void Dispose()
        {
            // Null and non-COM objects are skipped, since ReleaseComObject accepts only COM
            // objects.
            if (_comObject != null && Marshal.IsComObject(_comObject))
            {
                Marshal.ReleaseComObject(_comObject);
            }
            // Clearing the field makes a second Dispose a no-op.
            _comObject = null;
        }
    }
}
