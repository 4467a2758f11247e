using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utils
{
    /// <summary>
    /// Class for encrypting and decrypting data.
    /// </summary>
    public sealed class Cryptography
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("IV_PLACEHOLDER__");

        /// <summary>
        /// Encrypts data and returns a byte array of the encrypted data.
        /// </summary>
        /// <param name="value">The value to encrypt.</param>
        /// <returns>The encrypted data as a <see cref="T:byte[]" />.</returns>
        public static byte[] Encrypt(byte[] value)
        {
            // Uses AES through AesManaged. The output can only be read back by Decrypt with the
            // same Key.
            return Encrypt<AesManaged>(value);
        }

        /// <summary>
        /// Encrypts data using an instance of the specific symmetric algorithm type T, and returns a byte array of the encrypted data.
        /// </summary>
        /// <typeparam name="T">Any type that impelements <see cref="SymmetricAlgorithm"/>.</typeparam>
        /// <param name="value">The value to encrypt.</param>
        /// <returns>The encrypted data as a <see cref="T:byte[]"/>.</returns>
        public static byte[] Encrypt<T>(byte[] value) where T : SymmetricAlgorithm, new()
        {
            byte[] encryptData;
            using (var cryptoProvider = new T())
            {
                // Decrypt must use the same mode, key and padding, or it returns null.
                cryptoProvider.Mode = CipherMode.ECB;
                using (var iCryptoTransform = cryptoProvider.CreateEncryptor(Key, IV))
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, iCryptoTransform, CryptoStreamMode.Write))
                        {
                            // value must be non-null; a null input throws here rather than
                            // returning null.
                            cryptoStream.Write(value, 0, value.Length);
                            // Writes the final padded block before the buffer is read. With AES's
                            // 16-byte blocks, 20 bytes of input give 32 bytes, and exactly 16 also
                            // give 32.
                            cryptoStream.FlushFinalBlock();
                            encryptData = memoryStream.ToArray();
                        }
                    }
                }
                cryptoProvider.Clear();
            }
            return encryptData;
        }

        /// <summary>
        /// Decrypts data and returns a byte array of the decrypted data.
        /// </summary>
        /// <param name="value">The data to decrypt.</param>
        /// <returns>The decrypted data as a <see cref="T:byte[]"/>.</returns>
        public static byte[] Decrypt(byte[] value)
        {
            return Decrypt<AesManaged>(value);
        }

        /// <summary>
        /// Decrypts data using an instance of the specific symmetric algorithm type T, and returns a byte array of the decrypted data.
        /// </summary>
        /// <typeparam name="T">Any type that impelements <see cref="SymmetricAlgorithm"/>.</typeparam>
        /// <param name="value">The data to decrypt.</param>
        /// <returns>The decrypted data as a <see cref="T:byte[]"/>.</returns>
        public static byte[] Decrypt<T>(byte[] value) where T : SymmetricAlgorithm, new()
        {
            byte[] decryptData;
            using (var cryptoProvider = new T())
            {
                cryptoProvider.Mode = System.Security.Cryptography.CipherMode.ECB;
                try
                {
                    using (var iCryptoTransform = cryptoProvider.CreateDecryptor(Key, IV))
                    {
                        using (var memoryStream = new MemoryStream(value))
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, iCryptoTransform, CryptoStreamMode.Read))
                            {
                                // The plaintext is never longer than the ciphertext because
                                // padding only adds bytes, so value.Length is a safe upper bound.
                                decryptData = new byte[value.Length];
                                // Reads until end of stream without throwing on a short read, then
                                // trims to the bytes actually produced. For example, 32 bytes of
                                // ciphertext yield between 16 and 31.
                                System.Array.Resize(ref decryptData, cryptoStream.ReadAtLeast(decryptData, decryptData.Length, false));
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure, such as a wrong key, corrupt data or a bad length, yields null
                    // instead of an exception. Callers must check for null.
                    return null;
                }
                cryptoProvider.Clear();
            }
            return decryptData;
        }
    }
}
