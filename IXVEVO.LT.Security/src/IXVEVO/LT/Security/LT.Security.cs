/*
 * Declares an interface of four methods, each taking one string and returning a string.
 */
using System.Security.Cryptography;

namespace IXVEVO.LT.Security {
public interface ICryptography
{
    string EncryptData(string data);
    string DecryptData(string data);
    string Encrypt(string data);
    string Decrypt(string data);
}

}
