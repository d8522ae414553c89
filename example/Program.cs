using System;
using TorvaRia.Security.Cryptography;

namespace TorvaRia.Security.Example
{
    // Plays the COM client's part: there is no COM here, so .NET code creates the class and handles its Error event.
    // Usage: Encrypt|Decrypt ALGORITHM PASSWORD SALT TEXT
    internal static class Program
    {
        #region | Methods
        private static void Main(String[] args)
        {
            var cryptography = new SymmetricCryptography();
            cryptography.Error += message => Console.Error.WriteLine(message);
            var algorithm = Enum.Parse<SymmetricCryptographyAlgorithm>(args[1]);
            var result = args[0] == "Decrypt"
                ? cryptography.Decrypt(args[4], args[2], args[3], algorithm)
                : cryptography.Encrypt(args[4], args[2], args[3], algorithm);
            Console.WriteLine(result);
        }
        #endregion
    }
}
