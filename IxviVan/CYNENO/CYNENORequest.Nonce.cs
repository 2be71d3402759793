using System;
using System.Security.Cryptography;
using System.Text;

namespace CYNENO
{
    public partial class CYNENORequest
    {
        #region createDomainTimeStamp

        /// <summary>
        /// ドメイン時間: the current time in seconds since 1970-01-01 UTC
        /// </summary>
        /// <returns>ドメイン時間</returns>
        private static string createDomainTimeStamp()
        {
            TimeSpan span = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return ((long)span.TotalSeconds).ToString();
        }

        #endregion

        #region createNonce

        /// <summary>
        /// nonce値: 16 random bytes as lowercase hex, new for every request
        /// </summary>
        /// <returns>nonce値</returns>
        private static string createNonce()
        {
            byte[] bytes = new byte[16];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(bytes);
            }
            StringBuilder builder = new StringBuilder();
            foreach (byte b in bytes)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }

        #endregion
    }
}
