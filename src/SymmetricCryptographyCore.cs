/*
 * Encrypts and decrypts strings with a password, using one of five .NET ciphers chosen at
 * construction. Both methods derive the key and IV from the password and salt with PBKDF2, set CBC
 * mode, and pass the text through a CryptoStream as UTF-16. Encrypt returns Base64 and Decrypt
 * reverses it, so both sides need the same password, salt and algorithm.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace TorvaRia.Security.Cryptography
{
    internal class SymmetricCryptographyCore
    {
        #region | Data
        private readonly SymmetricAlgorithm _algorithm;
        #endregion
        #region | Constructors
        public SymmetricCryptographyCore(SymmetricCryptographyAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case SymmetricCryptographyAlgorithm.RijndaelManaged:
                    _algorithm = new RijndaelManaged();
                    break;
                case SymmetricCryptographyAlgorithm.DesCryptoServiceProvider:
                    _algorithm = new DESCryptoServiceProvider();
                    break;
                case SymmetricCryptographyAlgorithm.Rc2CryptoServiceProvider:
                    _algorithm = new RC2CryptoServiceProvider();
                    break;
                case SymmetricCryptographyAlgorithm.TripleDesCryptoServiceProvider:
                    _algorithm = new TripleDESCryptoServiceProvider();
                    break;
                case SymmetricCryptographyAlgorithm.AesManaged:
                    _algorithm = new AesManaged();
                    break;
                default:
                    // An unlisted value leaves _algorithm null. Encrypt or Decrypt then throw when
                    // they use it, and the COM wrapper turns that into an Error event.
                    _algorithm = null;
                    break;
            }
        }
        #endregion
        #region | Methods
        public String Encrypt(String value, String password, String salt)
        {
            // The salt is encoded as UTF-16, two bytes per character. Rfc2898DeriveBytes requires
            // at least eight salt bytes, so a salt of fewer than four characters throws.
            DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
            _algorithm.Mode = CipherMode.CBC;
            // Sizes are in bits, and shifting right by 3 gives bytes. With AesManaged's default
            // 256-bit key and 128-bit block, this takes 32 key bytes and then the next 16 bytes of
            // the same stream as the IV, so Decrypt must read them in the same order.
            var key = deriveBytes.GetBytes(_algorithm.KeySize >> 3);
            var iv = deriveBytes.GetBytes(_algorithm.BlockSize >> 3);
            var transform = _algorithm.CreateEncryptor(key, iv);
            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                {
                    // Disposing the writer closes the CryptoStream, which writes the final padded
                    // block before ToArray reads the buffer. ToArray still works after the
                    // MemoryStream is closed.
                    using (var writer = new StreamWriter(cryptoStream, Encoding.Unicode))
                    {
                        writer.Write(value);
                    }
                }
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        public String Decrypt(String text, String password, String salt)
        {
            DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
            _algorithm.Mode = CipherMode.CBC;
            var key = deriveBytes.GetBytes(_algorithm.KeySize >> 3);
            var iv = deriveBytes.GetBytes(_algorithm.BlockSize >> 3);
            var transform = _algorithm.CreateDecryptor(key, iv);
            using (var memoryStream = new MemoryStream(Convert.FromBase64String(text)))
            {
                using (var cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read))
                {
                    using (var reader = new StreamReader(cryptoStream, Encoding.Unicode))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
        #endregion
    }
}
