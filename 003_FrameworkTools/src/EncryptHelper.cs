/*
 * Hashes a password with MD5 into lowercase hex text, and defines a pair of routines that pack and
 * unpack a month, day and year offset in one integer. The packing routine is marked obsolete as an
 * error, so any call to it fails to compile.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace FrameworkTools
{
    /// <summary>
    /// Helper to encrypt and decrypt
    /// </summary>
    public static class EncryptHelper
    {
        #region CRYPTO

        private const int PRODUCT_ID = 18;
        /// <summary>
        /// Each FEATURE constant is a distinct power of two, so several can be OR-ed into one mask
        /// and tested separately.
        /// </summary>
        private const int FEATURE_1 = 1;
        private const int FEATURE_2 = 2;
        private const int FEATURE_3 = 4;
        private const int FEATURE_4 = 8;
        private const int FEATURE_5 = 16;
        private const int FEATURE_6 = 32;
        private const int FEATURE_7 = 64;
        private const int FEATURE_8 = 128;

        /// <summary>
        /// Method to populate MD5 encrypt password
        /// </summary>
        /// <param name="desktopPwd"></param>
        /// <returns></returns>
        public static String PasswordEncryptMD5(string desktopPwd)
        {
            // Null or empty input yields an empty string rather than the hash of zero bytes.
            if (String.IsNullOrEmpty(desktopPwd))
                return String.Empty;
            
            MD5 encoder = MD5.Create();

            encoder.Initialize();

            encoder.GetHashCode();

            var data = encoder.ComputeHash(Encoding.UTF8.GetBytes(desktopPwd));
            encoder.Dispose();

            var sbMd5 = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                // Each of the 16 hash bytes becomes two lowercase hex digits, giving a
                // 32-character result.
                sbMd5.Append(data[i].ToString("x2"));
            }

            return sbMd5.ToString();
        }

        /// <summary>
        /// Method to pack the date
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [Obsolete("Fatal error", true)]
        private static int PackDate(DateTime date)
        {
            // Month-1 takes bits 10 and up, day-1 bits 5 to 9, and the year minus 2010 bits 0 to
            // 4. For example, month 3, day 5 and year offset 2 give 2048|128|2 = 2178.
            return
              ((date.Month - 1) << 10) |
              ((date.Day - 1) << 5) |
              (date.Year - 2010);
        }

        /// <summary>
        /// Method to unpack the date
        /// </summary>
        /// <param name="packedDate"></param>
        /// <returns></returns>
        private static DateTime UnpackDate(int packedDate)
        {
            int day;
            int month;
            int year;

            // This reverses that layout: for 2178 the year offset is 2178&31 = 2, the month is
            // 1+(2178>>10) = 3, and the day is 1+((2178>>5)&31) = 1+4 = 5.
            year = 2010 + (packedDate & 31);
            month = 1 + ((packedDate >> 10));
            day = 1 + ((packedDate >> 5) & 31);

            return new DateTime(year, month, day);
        }

        #endregion CRYPTO

    }
}
