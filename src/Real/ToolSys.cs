/*
 * Holds static Windows helpers for the setup program: an administrator check, a file version
 * reader, and a lookup of the program a file extension opens with. The administrator result is the
 * only shared state, cached in a static field after the first call. The version reader sends
 * failures out through an out parameter instead of throwing. The association lookup calls the
 * Shell API twice, once to learn the buffer size and once to fill the buffer.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace Real
{
    public class ToolSys
    {
        /// <summary>
        /// Cached on the first call; the elevation state does not change while the process runs.
        /// </summary>
        static bool? Administrator = null;

        //  管理者モード有り
        public static bool IsAdministrator()
        {
            // Null means the role has not been checked yet, so the identity query runs at most
            // once per process.
            if (Administrator == null)
            {
                WindowsPrincipal wp = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                Administrator = wp.IsInRole(WindowsBuiltInRole.Administrator);
            }

            return (bool)Administrator;
        }

        //  アプリケーションのバージョンを取得する
        public static bool GetFileVersion(out int pMajor, out int pMinor, out int pBuildNo, out int pPrivateNo, out Exception pEx, string pPath = "")
        {
            // Every output is reset before the lookup, so a failed call leaves the caller with
            // zeros and the exception.
            pMajor = 0;
            pMinor = 0;
            pBuildNo = 0;
            pPrivateNo = 0;
            pEx = null;

            //  アプリケーションのバージョンを取得する
            FileVersionInfo verInfo;
            try
            {
                // An empty path reads the version of this executing assembly.
                verInfo = pPath == "" ? FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location) : FileVersionInfo.GetVersionInfo(pPath);
            }
            catch (Exception ex)
            {
                // The error is handed back through pEx instead of being rethrown, and the version
                // parts stay 0.
                pEx = ex;
                return false;
            }

            //  バージョン
            pMajor = verInfo.FileMajorPart;
            pMinor = verInfo.FileMinorPart;
            pBuildNo = verInfo.FileBuildPart;
            pPrivateNo = verInfo.FilePrivatePart;
            return true;
        }

        #region 割り当て
        //  拡張子と割り当てられるexeを取得
        [DllImport("Shlwapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint AssocQueryString(
               AssocF flags,
               AssocStr str,
               string pszAssoc,
               string pszExtra,
               [Out] StringBuilder pszOut,
               [In][Out] ref uint pcchOut
               );

        /// <summary>
        /// Mirrors the Shlwapi association flags, where Init_ByExeName and Open_ByExeName share the
        /// value 0x2.
        /// </summary>
        enum AssocF
        {
            None = 0,
            Init_NoRemapCLSID = 0x1,
            Init_ByExeName = 0x2,
            Open_ByExeName = 0x2,
            Init_DefaultToStar = 0x4,
            Init_DefaultToFolder = 0x8,
            NoUserSettings = 0x10,
            NoTruncate = 0x20,
            Verify = 0x40,
            RemapRunDll = 0x80,
            NoFixUps = 0x100,
            IgnoreBaseClass = 0x200,
            Init_IgnoreUnknown = 0x400,
            Init_FixedProgId = 0x800,
            IsProtocol = 0x1000,
            InitForFile = 0x2000,
        }

        enum AssocStr
        {
            /// <summary>
            /// Numbering starts at 1, so Executable, the member GetAssociation uses, is 2.
            /// </summary>
            Command = 1,
            Executable,
            FriendlyDocName,
            FriendlyAppName,
            NoOpen,
            ShellNewValue,
            DDECommand,
            DDEIfExec,
            DDEApplication,
            DDETopic,
            InfoTip,
            QuickTip,
            TileInfo,
            ContentType,
            DefaultIcon,
            ShellExtension,
            DropTarget,
            DelegateExecute,
            SupportedUriProtocols,
            Max,
        }

        /// <summary>
        /// pExt is passed as the association key, for example ".txt", and the result is the
        /// executable path.
        /// </summary>
        public static string GetAssociation(string pExt)
        {
            uint pcchOut = 0;

            // 必要なサイズを取得
            AssocQueryString(AssocF.Init_IgnoreUnknown, AssocStr.Executable, pExt, null, null, ref pcchOut);
            // With a null buffer the first call only reports the needed length. Zero is taken as
            // no association and gives "".
            if (pcchOut==0)
            {
                return "";
            }

            // 必要な文字列を取得
            var pOut = new StringBuilder((int)pcchOut);
            // The buffer capacity is the length reported by the first call.
            AssocQueryString(AssocF.Init_IgnoreUnknown, AssocStr.Executable, pExt, null, pOut, ref pcchOut);

            return pOut.ToString();
        }
        #endregion
    }
}
