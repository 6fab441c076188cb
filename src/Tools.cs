using System;
using System.Security.Cryptography;
using System.Text;

namespace Tools
{
    public static class Tools
    {
        /// <summary>
        /// 当前Unix时间戳（秒）
        /// </summary>
        public static string GetTimeStamps()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }

        /// <summary>
        /// 请求签名：时间戳的MD5，upper为true时用大写十六进制
        /// </summary>
        public static string UserMd5(string time, bool upper)
        {
            byte[] bytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(time));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString(upper ? "X2" : "x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// GET用的签名：时间戳和签名放在一个值里，如 "1700000000|md5"
        /// </summary>
        public static string UserMd5GET()
        {
            string time = GetTimeStamps();
            return time + "|" + UserMd5(time, false);
        }
    }
}
