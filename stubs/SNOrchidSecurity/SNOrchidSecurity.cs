// Stand-in for the SNOrchidSecurity COM type library (the product's COM crypto server, which holds
// its own key and is not available here). Like an unregistered COM class, creating it fails.
using System.Runtime.InteropServices;

namespace SNOrchidSecurity
{
    public interface Crypto
    {
        string Encrypt(string message);
        string Decrypt(string message);
    }

    public class CryptoClass : Crypto
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public CryptoClass()
        {
            throw new COMException("The SNOrchidSecurity crypto COM server is not registered.", REGDB_E_CLASSNOTREG);
        }

        public string Encrypt(string message) { throw new COMException(null, REGDB_E_CLASSNOTREG); }

        public string Decrypt(string message) { throw new COMException(null, REGDB_E_CLASSNOTREG); }
    }
}
