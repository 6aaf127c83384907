/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns the 16-byte digest as 32 uppercase hex
 * characters, two per byte via the X2 format.
 */
using System.Security.Cryptography;
using System.Text;

namespace Common.Util
{
    /// <summary>
    /// Возвращает хэш md5
    /// </summary>
    internal class Md5
    {
        public static string Md5Hash(string str)
        {
            var bytes = Encoding.UTF8.GetBytes(str);
            var md5 = new MD5CryptoServiceProvider();
            var hash = md5.ComputeHash(bytes);    
            var stringBuilder = new StringBuilder();
            foreach (var hex in hash)
                stringBuilder.Append(hex.ToString("X2"));
            return stringBuilder.ToString();
        }
    }
}
