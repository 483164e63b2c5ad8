/*
 * Turns a byte array into an IV followed by cipher text, and back again. The key is rebuilt on
 * every call by hashing a fixed prefix plus the EncryptType name, so data written under one type
 * decrypts only under that type. A short buffer or a failed decrypt comes back as null rather than
 * as a thrown exception.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace AS
{
    /// <summary>
    /// AES-CBC with a fixed key per EncryptType; the random IV is stored in front of the data.
    /// </summary>
    public static class EncryptionUtility
    {
        private const int IV_SIZE = 16;

        private static byte[] GetKey(EncryptType type)
        {
            // SHA-256 yields 32 bytes, which makes a 256-bit AES key.
            return SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("AS.EncryptionUtility." + type));
        }

        public static byte[] EncryptData(byte[] data, EncryptType type)
        {
            if (data == null)
            {
                return null;
            }

            using (Aes aes = Aes.Create())
            {
                byte[] iv = new byte[IV_SIZE];
                RandomNumberGenerator.Create().GetBytes(iv);
                // Aes.Create defaults to PKCS7 padding, so the cipher text fills whole 16-byte
                // blocks. For example, 20 input bytes give 32 cipher bytes and a 48-byte result,
                // and empty input still gives one block.
                byte[] cipher = aes.CreateEncryptor(GetKey(type), iv).TransformFinalBlock(data, 0, data.Length);

                byte[] result = new byte[IV_SIZE + cipher.Length];
                Buffer.BlockCopy(iv, 0, result, 0, IV_SIZE);
                Buffer.BlockCopy(cipher, 0, result, IV_SIZE, cipher.Length);
                return result;
            }
        }

        // Null when the data is not something EncryptData wrote with this type.
        public static byte[] DecryptData(byte[] data, EncryptType type)
        {
            // Every output of EncryptData holds at least 32 bytes, so 16 bytes or fewer cannot
            // carry cipher text.
            if (data == null || data.Length <= IV_SIZE)
            {
                return null;
            }

            try
            {
                using (Aes aes = Aes.Create())
                {
                    byte[] iv = new byte[IV_SIZE];
                    Buffer.BlockCopy(data, 0, iv, 0, IV_SIZE);
                    return aes.CreateDecryptor(GetKey(type), iv).TransformFinalBlock(data, IV_SIZE, data.Length - IV_SIZE);
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
    }
}
