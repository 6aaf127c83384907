/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns the 16-byte digest as 32 upper-case hex
 * characters. The "X2" format writes two characters per byte, so 0x0A becomes "0A".
 */
using System.Security.Cryptography;
using System.Text;

namespace Core.Helpers.Helpers
{
    public class Md5HashHelper
    {
        public static string CalculateMd5Hash(string originalString)
        {
            var stringBuilder = new StringBuilder();
            var md5 = new MD5CryptoServiceProvider();
            var strBytes = Encoding.UTF8.GetBytes(originalString);
            var hashBytes = md5.ComputeHash(strBytes);

            foreach (var hashByte in hashBytes)
            {
                stringBuilder.Append(hashByte.ToString("X2"));
            }

            return stringBuilder.ToString();
        }
    }
}
