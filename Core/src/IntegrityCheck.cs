using System;
using System.IO;
using System.Security.Cryptography;

namespace Core
{
    public static class IntegrityCheck
    {
        /// <summary>
        /// SHA-256 of the Core assembly's own file, as Base64. The program compares it with the
        /// signature of its released Core, so a rebuilt or changed Core gives another value.
        /// </summary>
        public static string GetSignature()
        {
            using (FileStream file = File.OpenRead(typeof(IntegrityCheck).Assembly.Location))
            {
                return Convert.ToBase64String(SHA256.HashData(file));
            }
        }
    }
}
