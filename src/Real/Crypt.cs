/*
 * Encrypts and decrypts bytes, Base64 text and whole files with Rijndael set to a 128-bit block
 * and key, CBC mode and PKCS7 padding. Every operation builds a fresh cipher from an IV string and
 * a key string, which MakeRijndaelManaged hashes into 16-byte values. The text overloads encode
 * the text with a CharCode before encrypting and Base64-encode the ciphertext. The file methods
 * build on the text overloads, use ToolFile for reading, writing and deleting, and report failure
 * through a bool and an out exception.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Real
{
    /// <summary>
    /// 暗号化
    /// </summary>
    public class Crypt
    {
        const string IV = "<IV_PLACEHOLDER>";
        const string Key = "<KEY_PLACEHOLDER>";
        /// <summary>
        /// Default message FileDecrypt reports when the text cannot be decrypted or the password
        /// check fails.
        /// </summary>
        const string NotMatchPassword = "パスワードが一致しません。";
        /// <summary>
        /// バイト配列のデータを暗号化する
        /// </summary>
        /// <param name="pBytes">バイト配列</param>
        /// <param name="pIV">暗号化IV</param>
        /// <param name="pKey">暗号化鍵</param>
        public static byte[] Encrypt(byte[] pBytes, string pIV = IV, string pKey = Key)
        {
            using (var rijndael = MakeRijndaelManaged(pIV, pKey))
            using (var encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV))
            {
                // TransformFinalBlock handles the whole input in one call and adds PKCS7 padding,
                // so the output length is the input rounded up to the next multiple of 16: 20
                // bytes become 32, and 16 bytes also become 32.
                return encryptor.TransformFinalBlock(pBytes, 0, pBytes.Length);
            }
        }
        /// <summary>
        /// Text形式のデータを暗号化する
        /// </summary>
        /// <param name="pText">Text</param>
        /// <param name="pCharCodeKind">文字コードの種類</param>
        /// <param name="pIV">暗号化IV</param>
        /// <param name="pKey">暗号化鍵</param>
        public static string Encrypt(string pText, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf, string pIV = IV, string pKey = Key)
        {
            // If CharCode.Get returns null for the given kind, this line throws before anything is
            // encrypted.
            return Convert.ToBase64String(Encrypt(CharCode.Get(pCharCodeKind).StrToBytes(pText), pIV, pKey));
        }
        /// <summary>
        /// バイト配列のデータを暗号化解除する
        /// </summary>
        /// <param name="pBytes">バイト配列</param>
        /// <param name="pIV">暗号化IV</param>
        /// <param name="pKey">暗号化鍵</param>
        public static byte[] Decrypt(byte[] pBytes, string pIV = IV, string pKey = Key)
        {
            using (var rijndael = MakeRijndaelManaged(pIV, pKey))
            using (var decryptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV))
            {
                // Decrypting with a different key or IV from the one used to encrypt normally
                // fails the padding check and throws a CryptographicException instead of returning
                // bytes.
                return decryptor.TransformFinalBlock(pBytes, 0, pBytes.Length);
            }
        }
        /// <summary>
        /// Text形式のデータを暗号化解除する
        /// </summary>
        /// <param name="pText">Text</param>
        /// <param name="pCharCodeKind">文字コードの種類</param>
        /// <param name="pIV">暗号化IV</param>
        /// <param name="pKey">暗号化鍵</param>
        public static string Decrypt(string pText, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf, string pIV = IV, string pKey = Key)
        {
            var vBytes = Decrypt(Convert.FromBase64String(pText), pIV, pKey);
            // The bytes are decoded with the given kind's encoding, so the kind must match the one
            // passed to Encrypt.
            return CharCode.Get(pCharCodeKind).BytesToStr(vBytes, 0, int.MaxValue);
        }
        /// <summary>
        /// ファイルを暗号化する
        /// </summary>
        /// <param name="pPathFrom">暗号化元ファイルのパス</param>
        /// <param name="pPathTo">暗号化したファイルのパス</param>
        /// <param name="pPassword">パスワード</param>
        /// <param name="pEx">出力した例外</param>
        /// <param name="pCharCodeKind">文字コードの種類</param>
        /// <param name="pDelete">暗号化前ファイルを削除するかどうか</param>
        /// <returns>true:成功、false:ファイルパスが存在しない・暗号化前ファイルが削除できない</returns>
        public static bool FileEncrypt(string pPathFrom, string pPathTo, string pPassword, out Exception? pEx, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf, bool pDelete = true)
        {
            var vRet = ToolFile.ReadFileAll(pPathFrom, out var vText, out pEx, pCharCodeKind);
            if (!vRet)
            {
                return false;
            }
            // The password is put in front of the plain text so FileDecrypt can check it after
            // decrypting. It is also passed as the IV string, while the class Key stays the key
            // string. Changing either choice makes existing encrypted files unreadable.
            var vTextEncrypted = Encrypt(pPassword + vText, pCharCodeKind, pPassword, Key);
            // The encrypted result is Base64 text, so it is always written as Shift_JIS whatever
            // pCharCodeKind is; FileDecrypt reads it back with the same kind.
            vRet = ToolFile.WriteFileAll(pPathTo, vTextEncrypted, out pEx, CharCodeKind.ShiftJis_CrLf);
            if (!vRet)
            {
                return false;
            }
            // The source file is deleted only after the encrypted file has been written.
            if ((pDelete) && (!ToolFile.DeleteFile(pPathFrom, out pEx)))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 暗号化したファイルの暗号化を解除する
        /// </summary>
        /// <param name="pPathFrom">暗号化解除前ファイルのパス</param>
        /// <param name="pPathTo">暗号化解除後ファイルのパス</param>
        /// <param name="pPassword">パスワード</param>
        /// <param name="pEx">出力した例外</param>
        /// <param name="pCharCodeKind">文字コードの種類</param>
        /// <param name="pDelete">暗号化解除前ファイルを削除するかどうか</param>
        /// <param name="pNotMatchMsg">パスワードが一致しない場合のメッセージ</param>
        /// <returns>true:成功、false:暗号化が解けない・ファイルパスが存在しない・暗号化解除前ファイルが削除できない</returns>
        public static bool FileDecrypt(string pPathFrom, string pPathTo, string pPassword, out Exception? pEx, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf, bool pDelete = true, string pNotMatchMsg = NotMatchPassword)
        {
            var vRet = ToolFile.ReadFileAll(pPathFrom, out var vText, out pEx, CharCodeKind.ShiftJis_CrLf);
            if (!vRet)
            {
                return false;
            }
            string vTextDecrypted;
            try
            {
                vTextDecrypted = Decrypt(vText, pCharCodeKind, pPassword, Key);
            }
            catch
            {
                // Any exception from Base64 decoding or decryption, such as one caused by a wrong
                // password, is replaced by an exception carrying pNotMatchMsg, and the original
                // exception is discarded.
                pEx = new Exception(pNotMatchMsg);
                return false;
            }
            // The password prefix confirms the match: with password pw and original text abc, the
            // decrypted text is pwabc, which starts with pw, and Substring(2) restores abc.
            if (!vTextDecrypted.StartsWith(pPassword))
            {
                pEx = new Exception(pNotMatchMsg);
                return false;
            }
            vRet = ToolFile.WriteFileAll(pPathTo, vTextDecrypted.Substring(pPassword.Length), out pEx, pCharCodeKind);
            if (!vRet)
            {
                return false;
            }
            if ((pDelete) && (!ToolFile.DeleteFile(pPathFrom, out pEx)))
            {
                return false;
            }
            return true;
        }
        static RijndaelManaged MakeRijndaelManaged(string pIV = IV, string pKey = Key)
        {
            using (var sha256 = SHA256.Create())
            {
                // Each string is hashed with SHA-256, Base64-encoded and cut to its first 16
                // characters. Base64 characters are ASCII, so UTF-8 turns them into exactly 16
                // bytes, the 128-bit IV and key the cipher is set to.
                pIV = Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(pIV))).Substring(0, 16);
                pKey = Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(pKey))).Substring(0, 16);
                return new RijndaelManaged
                {
                    BlockSize = 128,
                    KeySize = 128,
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.PKCS7,
                    IV = Encoding.UTF8.GetBytes(pIV),
                    Key = Encoding.UTF8.GetBytes(pKey)
                };
            }
        }
    }
}
