/*
 * File helpers: one reads a whole text file, the other hashes a stream with MD5 into lowercase
 * hex.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CALVOVIA.Utilities
{
    /// <summary>
    /// 文件辅助类
    /// </summary>
    public static class IOHelper
    {
        public static string ReadFile(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// 流内容的 MD5，小写十六进制
        /// </summary>
        public static string ComputeFileMD5Code(Stream stream)
        {
            // The hash covers the stream from its current position to its end, so a stream that
            // was already read must be rewound first.
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder code = new StringBuilder();
                foreach (byte b in md5.ComputeHash(stream))
                {
                    // "x2" pads each byte to two digits, so the 16 hash bytes always give 32
                    // characters.
                    code.Append(b.ToString("x2"));
                }
                return code.ToString();
            }
        }
    }
}
