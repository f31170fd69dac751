/*
 * Declares paired string and byte-array encryption and decryption operations.
 */
namespace belvozo
{
    public interface LWCrypto
    {
        string encrypt(string text);
        byte[] encrypt(byte[] bytes);

        string decrypt(string encryptedText);
        byte[] decrypt(byte[] encryptedBytes);
    }
}
