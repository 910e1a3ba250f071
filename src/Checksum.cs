/*
 * Computes a file's SHA-256 hash as lowercase hex text, which is the form compared against
 * bootstrap checksums. SHA256CheckSum returns an empty string when the file is missing or hashing
 * throws, so callers treat empty as meaning there is no valid local copy.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Launcher
{
    class Checksum
    {
        private static SHA256 Sha256 = SHA256.Create();
        private static string BytesToString(byte[] bytes)
        {
            string Result = "";

            foreach(byte Value in bytes)
            {
                // The x2 format gives two lowercase digits per byte, so 32 bytes become 64
                // characters, and expected checksums must be lowercase to match.
                Result += Value.ToString("x2");
            }

            return Result;
        }

        private static byte[] GetHashSha256(string filename)
        {
            using (FileStream stream = File.OpenRead(filename))
                return Sha256.ComputeHash(stream);
        }

        public static string SHA256CheckSum(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    return BytesToString(GetHashSha256(filePath));
                }
                else
                {
                    return string.Empty;
                }
            }
            catch
            {
                Console.WriteLine("Checksum failed.");
                return string.Empty;
            }

        }

    }
}
