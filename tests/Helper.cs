/*
 * Gives the tests scratch folders, Shift-JIS CRLF text files and reflection access to private
 * members. It also turns off parallel test runs for the assembly, since tests change the working
 * folder and share the clipboard, registry and message loop.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Real.Tests
{
    /// <summary>Scratch folders, Shift-JIS CRLF files and access to the forms' private members.</summary>
    static class Helper
    {
        public static string NewDir()
        {
            // The first eight hex characters of a new GUID give each call its own folder under the
            // temp path.
            string dir = Path.Combine(Path.GetTempPath(), "real-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void WriteSjis(string pPath, params string[] pLines)
        {
            // Every line, the last one included, is followed by CRLF.
            File.WriteAllText(pPath, string.Join("\r\n", pLines) + "\r\n", Encoding.GetEncoding("shift_jis"));
        }

        public static string ReadSjis(string pPath) => File.ReadAllText(pPath, Encoding.GetEncoding("shift_jis"));

        /// <summary>
        /// Only non-public instance fields declared on the object's runtime type are found; a
        /// missing name ends in a NullReferenceException.
        /// </summary>
        public static T Field<T>(object pObj, string pName)
            => (T)pObj.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObj);

        /// <summary>Calls a private method; out arguments come back in pArgs.</summary>
        public static object Call(object pObj, string pName, object[] pArgs)
            => pObj.GetType().GetMethod(pName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pObj, pArgs);
    }
}
