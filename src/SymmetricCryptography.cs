/*
 * Exposes symmetric string encryption and decryption to COM clients and reports failures as COM
 * events rather than exceptions. Each call builds a fresh SymmetricCryptographyCore for the chosen
 * algorithm and hands the work to it, so calls share no cipher state. Any exception is caught, its
 * message is raised through Error, and the caller gets an empty string.
 */
using System;
using System.Runtime.InteropServices;

namespace TorvaRia.Security.Cryptography
{
    [Guid("F9580392-21B6-4EDA-9948-F350D0773B09")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISymmetricCryptography
    {
        [DispId(1)]
        string Encrypt(string toEncrypt, string password, string salt, SymmetricCryptographyAlgorithm algorithmType);
        [DispId(2)]
        string Decrypt(string toDecrypt, string password, string salt, SymmetricCryptographyAlgorithm algorithmType);
    }

    [Guid("F4F4008F-A6DB-42B2-A5F7-DE0BB5D4576E")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ISymmetricCryptography))]
    [ComSourceInterfaces(typeof(ISymmetricCryptographyErrors))]
    [ComVisible(true)]
    public class SymmetricCryptography : ISymmetricCryptography
    {
        #region | Delegates
        [ComVisible(false)]
        public delegate void ErrorEventHandler(String errorMessage);
        #endregion
        #region | Events
        /// <summary>
        /// Raised with the exception message when Encrypt or Decrypt fails. COM sinks receive it
        /// through ISymmetricCryptographyErrors.Error, which has the same name and signature.
        /// </summary>
        public event ErrorEventHandler Error;
        #endregion
        #region | Methods
        public String Encrypt(String toEncrypt, String password, String salt, SymmetricCryptographyAlgorithm algorithmType)
        {
            // This stays empty if the core throws, so an empty return is all a caller without an
            // Error sink sees of a failure.
            String result = String.Empty;
            try
            {
                var core = new SymmetricCryptographyCore(algorithmType);
                result = core.Encrypt(toEncrypt, password, salt);
            }
            catch (Exception exception)
            {
                if (Error != null)
                {
                    Error(exception.Message);
                }
            }
            return result;
        }

        public String Decrypt(String toDecrypt, String password, String salt, SymmetricCryptographyAlgorithm algorithmType)
        {
            String result = String.Empty;
            try
            {
                var core = new SymmetricCryptographyCore(algorithmType);
                result = core.Decrypt(toDecrypt, password, salt);
            }
            catch (Exception exception)
            {
                if (Error != null)
                {
                    Error(exception.Message);
                }
            }
            return result;
        }
        #endregion
    }

    [Guid("9F119CC2-542D-43AE-9D48-752635F020CF")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISymmetricCryptographyErrors
    {
        [DispId(1)]
        void Error(string message);
    }

    [ComVisible(true)]
    public enum SymmetricCryptographyAlgorithm
    {
        /// <summary>
        /// Members take the implicit values 0 to 4, which are the numbers COM clients pass in.
        /// Reordering them changes which cipher a stored number selects.
        /// </summary>
        RijndaelManaged,
        DesCryptoServiceProvider,
        Rc2CryptoServiceProvider,
        TripleDesCryptoServiceProvider,
        AesManaged
    }
}
