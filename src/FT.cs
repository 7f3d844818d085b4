/*
 * Reads the PG connection string and the PG_FED key and IV settings from configuration, supplies
 * static HMAC-SHA256 and AES helpers, and appends log lines to per-category files. The classes
 * share no state; the key and IV strings from configuration fit the parameters of EncryptAES.
 */
#region NameSpaces
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
#endregion
namespace FT.GenericBL
{
    public class GenericConfigManager
    {
        public static string PG_CONN_STRING
        {
            // The connection string indexer gives null for an absent name, so a missing
            // PG_CONN_STRING entry throws here.
            get { return ConfigurationManager.ConnectionStrings["PG_CONN_STRING"].ConnectionString; }
        }
    }

    public class PGConfigManager
    {
        public static string PG_FED_ENCRYPTION_KEY
        {
            // An absent app setting yields null, which EncryptAES would then fail on.
            get { return ConfigurationManager.AppSettings["PG_FED_ENCRYPTION_KEY"]; }
        }

        public static string PG_FED_ENCRYPTION_IV
        {
            get { return ConfigurationManager.AppSettings["PG_FED_ENCRYPTION_IV"]; }
        }
    }

    public class GenericMethods
    {
        /// <summary>
        /// HMAC-SHA256 of the text as lowercase hex
        /// </summary>
        public static string CalcHMACSHA256Hash(string strText, string strKey)
        {
            using (HMACSHA256 objHMAC = new HMACSHA256(Encoding.UTF8.GetBytes(strKey)))
            {
                // BitConverter writes the 32-byte digest as dash-separated pairs, which become 64
                // lowercase hex characters once the dashes are removed.
                return BitConverter.ToString(objHMAC.ComputeHash(Encoding.UTF8.GetBytes(strText))).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// AES (CBC, PKCS7) of the text as Base64
        /// </summary>
        public static string EncryptAES(string strText, string strKey, string strIV)
        {
            using (Aes objAes = Aes.Create())
            {
                byte[] arrData = Encoding.UTF8.GetBytes(strText);
                // The key must encode to 16, 24 or 32 UTF-8 bytes and the IV to 16 bytes, or this
                // throws.
                ICryptoTransform objEnc = objAes.CreateEncryptor(Encoding.UTF8.GetBytes(strKey), Encoding.UTF8.GetBytes(strIV));
                // Padding always adds 1 to 16 bytes, so 20 input bytes give 32 bytes, which is 44
                // Base64 characters.
                return Convert.ToBase64String(objEnc.TransformFinalBlock(arrData, 0, arrData.Length));
            }
        }
    }
}

namespace FT
{
    public class LogWriter
    {
        /// <summary>
        /// Appends a line to App_Data/{category}.log
        /// </summary>
        public static void WriteLog(string strPage, string strMethod, string strMessage, string strCategory)
        {
            string strDir = HttpRuntime.AppDomainAppPath + "App_Data";
            // This succeeds quietly when the folder already exists.
            Directory.CreateDirectory(strDir);
            // The category becomes the file name as given, and the timestamp follows the current
            // culture's format.
            File.AppendAllText(Path.Combine(strDir, strCategory + ".log"), DateTime.Now + " " + strPage + " " + strMethod + " " + strMessage + Environment.NewLine);
        }
    }
}
