/*
 * Builds plain Exception objects whose message is the framework's default file-not-found or
 * directory-not-found text followed by the path in brackets, e.g. data.csv gives that text then
 * [data.csv]. The result is not a FileNotFoundException or DirectoryNotFoundException, so handlers
 * catching those types do not catch it.
 */
using System;
using System.IO;

namespace Real
{
    /// <summary>
    /// エラー例外
    /// </summary>
    public class ErrException
    {
        /// <summary>
        /// ファイルが存在しないメッセージの例外
        /// </summary>
        /// <param name="pPath">ファイルパス</param>
        public static Exception GetFileNotFound(string pPath)
        {
            return new Exception(new FileNotFoundException().Message + "[" + pPath + "]");
        }
        /// <summary>
        /// フォルダが存在しないメッセージの例外
        /// </summary>
        /// <param name="pPath">フォルダパス</param>
        public static Exception GetDirectoryNotFound(string pPath)
        {
            return new Exception(new DirectoryNotFoundException().Message + "[" + pPath + "]");
        }
    }
}
