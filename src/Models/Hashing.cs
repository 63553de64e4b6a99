/*
 * Gives the Base64 of a digest of a string's UTF-8 bytes. The digest is either plain MD5 or
 * HMAC-SHA256 keyed with the key's UTF-8 bytes, and each call creates and disposes its own hash
 * object.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TransPortal.Models
{
    public static class Hashing
    {
        public static string GetHashMD5OfString(string value)
        {
            using (var md5 = MD5.Create())
            {
                return Convert.ToBase64String(md5.ComputeHash(Encoding.UTF8.GetBytes(value)));
            }
        }

        public static string GetHashHMACSHA256OfString(string value, string key)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(value)));
            }
        }
    }
}
