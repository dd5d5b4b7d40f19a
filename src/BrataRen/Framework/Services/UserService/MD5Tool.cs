using System;
using System.Security.Cryptography;
using System.Text;

namespace BrataRen.Framework.Services.UserService {
    public static class MD5Tool {
        /// <summary>
        /// MD5 of the UTF-8 text, as lowercase hex.
        /// </summary>
        public static string CalculateMD5Hash(string input) {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
