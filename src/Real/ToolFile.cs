/*
 * Static file and directory helpers over System.IO, the Visual Basic FileSystem class and the
 * Windows Forms dialogs. Most of them report failure through a bool or null return and hand the
 * exception back through out pEx instead of throwing. Operations on an existing path first call
 * IsFile or IsDirectory, which supply a not-found exception from ErrException when the path is
 * absent. SrhFile builds an FInfo tree by walking directories and filtering by extension, and uses
 * a ToolForm.Enable so a Stop button can cut the scan short; the result is then sorted by
 * FInfo.Sort. The text read and write overloads convert through CharCode, defaulting to
 * CharCodeKind.ShiftJis_CrLf.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;

namespace Real
{
    public class ToolFile
    {
        /// <summary>
        /// Win32 import used only by DeleteFileAfterReboot, which passes a null destination.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        static extern bool MoveFileEx(
            string SrcFile,
            string DestFile, //削除の場合はnullを設定
            int MoveFlags);

        /// <summary>
        /// Directory.Exists is not consulted, so a directory path gives false with the not-found
        /// exception.
        /// </summary>
        public static bool IsFile(string pPath, out Exception pEx)
        {
            pEx = null;

            if (File.Exists(pPath))
            {
                return true;
            }
            pEx = ErrException.GetFileNotFound(pPath);
            return false;
        }

        /// <summary>
        /// Any exception from the FileStream constructor, such as a missing file or a sharing
        /// violation, is returned in pEx with a null stream. On success the caller owns and must
        /// dispose the stream.
        /// </summary>
        public static FileStream OpenFile(string pPath, FileMode pFileMode, FileAccess pFileAccess, out Exception pEx)
        {
            pEx = null;

            try
            {
                return new FileStream(pPath, pFileMode, pFileAccess);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return null;
            }
        }

        public static bool ReadFileAll(string pPath, out byte[] pBytes, out Exception pEx)
        {
            pBytes = null;

            // A using statement accepts a null resource, so the failure path exits cleanly with
            // pEx already set by OpenFile.
            using (FileStream fs = OpenFile(pPath, FileMode.Open, FileAccess.Read, out pEx))
            {
                if (fs == null)
                {
                    return false;
                }

                // The buffer is sized from the current stream length and filled by a single Read
                // call.
                byte[] bs = new byte[fs.Length];
                fs.Read(bs, 0, bs.Length);
                pBytes = bs;
                return true;
            }
        }

        public static bool ReadFileAll(string pPath, out string pStr, out Exception pEx, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf)
        {
            // On failure pStr stays "", and pEx carries the error from the byte read.
            pStr = "";

            byte[] bs;
            if (!ReadFileAll(pPath, out bs, out pEx))
            {
                return false;
            }

            pStr = CharCode.Get(pCharCodeKind).BytesToStr(bs);
            return true;
        }

        public static bool WriteFileAll(string pPath, byte[] pBytes, out Exception pEx)
        {
            // FileMode.Create truncates an existing file or creates a new one, so the file ends up
            // holding exactly pBytes.
            using (FileStream fs = OpenFile(pPath, FileMode.Create, FileAccess.Write, out pEx))
            {
                if (fs == null)
                {
                    return false;
                }
                fs.Write(pBytes, 0, pBytes.Length);
                return true;
            }
        }

        public static bool WriteFileAll(string pPath, string pStr, out Exception pEx, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf)
        {
            // Encodes with the same CharCode kind that the matching ReadFileAll defaults to, so a
            // write then read round-trips through one encoding.
            return WriteFileAll(pPath, CharCode.Get(pCharCodeKind).StrToBytes(pStr), out pEx);
        }

        public static FInfo SrhFile(string pPath, string pExt = "", bool pRecursion = true, Form pForm = null, Button pBtnStop = null, string pStopMsg = "", char pDelimiter = '\\', bool pEmptyDir = true)
        {
            // An empty pExt means no filter at all, shown by a null list, rather than matching
            // names that end in a bare dot.
            return SrhFile(pPath, pExt == "" ? null : new List<string>() { pExt }, pRecursion, pForm, pBtnStop, pStopMsg, pDelimiter, pEmptyDir);
        }

        /// <summary>
        /// Returns null when pPath is not a directory, when the stop check fires before the root is
        /// read, or when the root cannot be read or listed. With pEmptyDir false it also returns
        /// null when nothing survives the filter. Otherwise it returns the sorted tree.
        /// </summary>
        public static FInfo SrhFile(string pPath, List<string> pExts, bool pRecursion = true, Form pForm = null, Button pBtnStop = null, string pStopMsg = "", char pDelimiter = '\\', bool pEmptyDir = true)
        {
            Exception ex;
            if (!IsDirectory(pPath, out ex))
            {
                return null;
            }

            // The using block keeps the form busy for the whole scan and restores the controls
            // even if the scan throws.
            using (ToolForm.Enable enable = new ToolForm.Enable(pForm, pBtnStop, pStopMsg))
            {
                // The depth counter limits how far down directories are listed. With pRecursion
                // false the root gets 1, so its entries are added with 0 and any subdirectories
                // among them appear but stay unlisted.
                FInfo fInfo = SrhFile(enable, pPath, pRecursion ? int.MaxValue : 1, pExts, pDelimiter, pEmptyDir, null);
                if (fInfo == null)
                {
                    return null;
                }
                fInfo.Sort();
                return fInfo;
            }
        }

        static FInfo SrhFile(ToolForm.Enable pEnable, string pPath, int pRecursion, List<string> pExts, char pDelimiter, bool pEmptyDir, FInfo pParent)
        {
            // Checked before each entry. Once the Stop button is disabled, every later call
            // returns null, so the scan ends with whatever part of the tree was already built.
            if (pEnable.IsClickBtnStop())
            {
                return null;
            }

            FInfo rtn;
            try
            {
                Exception ex;
                // IsDirectory decides the node kind. Any exception while reading the timestamps or
                // building the node drops just this entry.
                rtn = new FInfo(pPath, IsDirectory(pPath, out ex), File.GetCreationTime(pPath), File.GetLastWriteTime(pPath), pParent, pDelimiter);
            }
            catch
            {
                return null;
            }

            if (rtn.IsDirectory)
            {
                if (0 < pRecursion)
                {
                    // A bare drive name such as "C:" refers to that drive's current directory, so
                    // a backslash is added to list the drive root. The backslash is added whatever
                    // pDelimiter is.
                    if (pPath[pPath.Length - 1] == ':')
                    {
                        pPath += "\\";
                    }

                    IEnumerable<string> lPaths;
                    try
                    {
                        // If the enumeration cannot be started, the whole directory is dropped
                        // from the tree.
                        lPaths = Directory.EnumerateFileSystemEntries(pPath);
                    }
                    catch
                    {
                        return null;
                    }
                    foreach (string path in lPaths)
                    {
                        // The child gets rtn as its Parent here, but it is only added to LowInfos
                        // when it survives its own filtering.
                        FInfo fInfo = SrhFile(pEnable, path, pRecursion - 1, pExts, pDelimiter, pEmptyDir, rtn);
                        if (fInfo != null)
                        {
                            rtn.LowInfos.Add(fInfo);
                        }
                    }
                    // Pruning runs after the children are processed, so it cascades: a directory
                    // that held only pruned subdirectories is pruned as well. A directory at the
                    // depth limit skips this branch and is kept even when empty.
                    if (!pEmptyDir && rtn.LowInfos.Count < 1)
                    {
                        return null;
                    }
                }
            }
            else if (pExts != null)
            {
                // Files are kept when any extension matches. A null pExts keeps every file, while
                // an empty list keeps none.
                bool match = false;
                foreach (string Ext in pExts)
                {
                    // Ext is matched literally after a dot: "txt" matches "a.txt", not "atxt".
                    if (Regex.IsMatch(rtn.Name, @"\." + Regex.Escape(Ext) + "$"))
                    {
                        match = true;
                        break;
                    }
                }
                if (!match)
                {
                    return null;
                }
            }

            return rtn;
        }

        public static DateTime? GetWriteTime(string pPath, out Exception pEx)
        {
            // A missing file gives null with the not-found exception, and a failure while reading
            // the time gives null with that exception.
            if (!IsFile(pPath, out pEx))
            {
                return null;
            }

            try
            {
                return File.GetLastWriteTime(pPath);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return null;
            }
        }

        public static long? GetFileLen(string pPath, out Exception pEx)
        {
            // Same pattern as GetWriteTime: null with not-found for a missing file, or null with
            // the exception from FileInfo.
            if (!IsFile(pPath, out pEx))
            {
                return null;
            }

            try
            {
                return new FileInfo(pPath).Length;
            }
            catch (Exception ex)
            {
                pEx = ex;
                return null;
            }
        }

        /// <summary>
        /// Reads the owner SID and translates it to an NTAccount name. Any failure, including an
        /// SID that cannot be mapped to an account, gives "" with the exception.
        /// </summary>
        public static string GetOwner(string pPath, out Exception pEx)
        {
            pEx = null;
            try
            {
                FileSecurity fileSecurity = File.GetAccessControl(pPath);
                return fileSecurity.GetOwner(typeof(SecurityIdentifier)).Translate(typeof(NTAccount)).ToString();
            }
            catch (Exception ex)
            {
                pEx = ex;
            }
            return "";
        }

        public static bool MakeEmptyFile(string pPath, out Exception pEx)
        {
            pEx = null;
            try
            {
                // File.Create truncates an existing file to zero length. The stream is closed at
                // once so that no handle stays open.
                FileStream fs = File.Create(pPath);
                fs.Close();
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;
        }

        public static bool DeleteFile(string pPath, out Exception pEx)
        {
            // A missing file is a failure here, with the not-found exception, not a silent
            // success.
            if (!IsFile(pPath, out pEx))
            {
                return false;
            }

            try
            {
                File.Delete(pPath);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;
        }

        public static bool FileToDustBox(string pPath, out Exception pEx)
        {
            if (!IsFile(pPath, out pEx))
            {
                return false;
            }

            try
            {
                // With OnlyErrorDialogs the shell shows only its error dialogs. Any exception the
                // Visual Basic call raises is returned in pEx.
                FileSystem.DeleteFile(pPath, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;
        }

        public static bool DeleteFileAfterReboot(string pPath)
        {
            // Only the Win32 success flag is returned; no exception or error detail is reported.
            return MoveFileEx(pPath, null, 0x00000004);
        }

        /// <summary>
        /// When bUp is true, any existing destination other than pFrom itself is deleted first and
        /// failures are ignored, since File.Move throws if the target exists.
        /// </summary>
        public static bool MoveFile(string pFrom, string pTo, out Exception pEx, bool bUp = true)
        {
            if (!IsFile(pFrom, out pEx))
            {
                return false;
            }

            if (bUp && !string.Equals(pFrom, pTo, StringComparison.OrdinalIgnoreCase))
            {
                Exception ex;
                // The delete result is discarded. If pTo still exists, File.Move throws and that
                // exception is what pEx reports.
                DeleteFile(pTo, out ex);
            }

            try
            {
                File.Move(pFrom, pTo);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;
        }

        public static bool CopyFile(string pFrom, string pTo, out Exception pEx, bool pOverwrite = true)
        {
            if (!IsFile(pFrom, out pEx))
            {
                return false;
            }

            // 同じパスへのコピーでは元ファイルを削除しない
            if (pOverwrite && !string.Equals(pFrom, pTo, StringComparison.OrdinalIgnoreCase) && IsFile(pTo, out _))
            {
                // Unlike MoveFile, a failed delete of the target stops here and returns that
                // exception.
                if (!DeleteFile(pTo, out pEx))
                {
                    return false;
                }
            }

            try
            {
                // File.Copy is called without overwrite, so when pOverwrite is false and pTo
                // exists, the copy fails and the exception goes to pEx.
                File.Copy(pFrom, pTo);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns -1, 0 or 1, or null with pEx on any failure. Lengths decide first, so a 3-byte
        /// file sorts before a 5-byte one whatever their content.
        /// </summary>
        public static int? CmpFile(string pPath1, string pPath2, out Exception pEx)
        {
            long? len1 = GetFileLen(pPath1, out pEx);
            if (len1 == null)
            {
                return null;
            }
            long? len2 = GetFileLen(pPath2, out pEx);
            if (len2 == null)
            {
                return null;
            }

            if (len1 < len2)
            {
                return -1;
            }
            else if (len1 > len2)
            {
                return 1;
            }

            byte[] bytes1;
            if (!ReadFileAll(pPath1, out bytes1, out pEx))
            {
                return null;
            }
            byte[] bytes2;
            if (!ReadFileAll(pPath2, out bytes2, out pEx))
            {
                return null;
            }

            // Only files of equal length reach this loop. The first differing byte decides:
            // [1,2,3] against [1,4,0] gives -1 at index 1.
            for (int i = 0; i < bytes1.Length; i++)
            {
                if (bytes1[i] < bytes2[i])
                {
                    return -1;
                }
                else if (bytes1[i] > bytes2[i])
                {
                    return 1;
                }
            }

            return 0;
        }
        /// <summary>
        /// Returns a difference rate from 0 to 1. Files of different lengths count as entirely
        /// different and give 1.0 without being read.
        /// </summary>
        public static double? GetNotMatchRateSameFile(string pPath1, string pPath2, out Exception pEx)
        {
            long? len1 = GetFileLen(pPath1, out pEx);
            if (len1 == null)
            {
                return null;
            }
            long? len2 = GetFileLen(pPath2, out pEx);
            if (len2 == null)
            {
                return null;
            }

            if (len1 != len2)
            {
                return 1.0;
            }

            byte[] bytes1;
            if (!ReadFileAll(pPath1, out bytes1, out pEx))
            {
                return null;
            }
            byte[] bytes2;
            if (!ReadFileAll(pPath2, out bytes2, out pEx))
            {
                return null;
            }

            double dif = 0;

            for (int i = 0; i < bytes1.Length; i++)
            {
                // Each byte adds its absolute distance. For example, [0,255] against [255,255]
                // sums to 255, and 255 / 255 / 2 gives 0.5.
                dif += Math.Abs(bytes1[i] - bytes2[i]);
            }

            // Two empty files have no differing bytes and give 0.
            return len1 == 0 ? 0 : dif / 255 / (long)len1;
        }

        public static string GetRndTempFileName()
        {
            string path = Path.GetTempPath();

            Exception ex;
            // Creates the temp directory if it is missing. Its result is ignored, because a
            // missing directory simply leaves every candidate name unused.
            MakeDirectory(path, out ex);

            // Loops until an unused random name is found.
            while (true)
            {
                // Only existence is checked and nothing is created, so the caller creates the
                // file.
                string file = path + @"\" + Path.GetRandomFileName();

                if (!IsFile(file, out ex))
                {
                    return file;
                }
            }
        }

        public static string CutNGFileName(string pName)
        {
            // Each character that Path.GetInvalidFileNameChars lists is removed, including the
            // path separators. For example, "a/b:c.txt" becomes "abc.txt" on Windows.
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                pName = pName.Replace(c.ToString(), "");
            }
            return pName;
        }

        /// <summary>
        /// Unlike FInfo.Sort, this ignores the directory/file distinction and digit runs. It sorts
        /// by the full Name, extension included, with culture-sensitive string.Compare.
        /// </summary>
        public static void SortInfoByName(FInfo pFInfo)
        {
            //  pFInfo が null でない
            //  pFInfo はディレクトリ
            if (!pFInfo.IsDirectory)
            {
                return;
            }

            //  ファイル名で pFInfo を昇順ソートする
            pFInfo.LowInfos.Sort((FInfo x, FInfo y) => { return string.Compare(x.Name, y.Name); });

            //  pFInfo 配下の全サブフォルダ・・・SortInfoByName(サブフォルダ) を呼び出す
            foreach (FInfo fInfo in pFInfo.LowInfos)
            {
                // サブフォルダ分の再帰呼び出し
                SortInfoByName(fInfo);
            }
        }

        public static bool DspFileDialog(out string pResult, string pIniFile = "", string pIniPath = "", string pFilter = "")
        {
            pResult = "";

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (pIniFile != "")
                {
                    dialog.FileName = pIniFile;
                }

                // Walks up from pIniPath to the nearest existing directory. For "C:\a\b\c.txt"
                // where only "C:\a" exists, it tries c.txt, then b, then settles on "C:\a".
                // GetDirectoryName returns null above a root, which ends the loop.
                while (pIniPath != "")
                {
                    Exception ex;
                    if (IsDirectory(pIniPath, out ex))
                    {
                        dialog.InitialDirectory = pIniPath;
                        break;
                    }
                    pIniPath = Path.GetDirectoryName(pIniPath);
                    if (pIniPath == null)
                    {
                        break;
                    }
                }

                if (pFilter != "")
                {
                    dialog.Filter = pFilter;
                }

                // Cancel or close returns false with pResult left as "".
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                pResult = dialog.FileName;
            }

            return true;
        }

        public static bool DspSaveDialog(out string pResult, FileFilter.Kind pFileFilterKind = FileFilter.Kind.All, string pIniFile = "", string pIniPath = "")
        {
            pResult = "";

            using (SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = FileFilter.GetValue(pFileFilterKind)
            })
            {
                if (pIniFile != "")
                {
                    dialog.FileName = pIniFile;
                }

                if (pIniPath != "")
                {
                    // Unlike DspFileDialog, the initial directory is set without checking that it
                    // exists.
                    dialog.InitialDirectory = pIniPath;
                }

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                pResult = dialog.FileName;
            }

            return true;
        }

        public static bool IsDirectory(string pPath, out Exception pEx)
        {
            pEx = null;

            // A file path gives false here, with the directory-not-found exception.
            if (Directory.Exists(pPath))
            {
                return true;
            }
            pEx = ErrException.GetDirectoryNotFound(pPath);
            return false;
        }

        public static bool MakeDirectory(string pPath, out Exception pEx)
        {
            // An existing directory counts as success, with pEx null. Directory.CreateDirectory
            // also creates any missing intermediate directories.
            if (IsDirectory(pPath, out pEx))
            {
                return true;
            }

            DirectoryInfo dirInfo;
            try
            {
                dirInfo = Directory.CreateDirectory(pPath);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }

            return dirInfo.Exists;
        }

        public static bool DeleteDirectory(string pPath, out Exception pEx)
        {
            if (!IsDirectory(pPath, out pEx))
            {
                return false;
            }

            try
            {
                // The true argument deletes all contents recursively, so a non-empty directory is
                // removed too.
                Directory.Delete(pPath, true);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;

        }

        public static bool MoveDirectory(string pFrom, string pTo, out Exception pEx, bool pDel = false)
        {
            if (!IsDirectory(pFrom, out pEx))
            {
                return false;
            }

            // Without pDel, an existing pTo makes Directory.Move throw. With pDel, the existing
            // target is deleted first, and a failed delete returns that exception.
            if (pDel)
            {
                Exception ex;
                if (IsDirectory(pTo, out ex))
                {
                    if (!DeleteDirectory(pTo, out pEx))
                    {
                        return false;
                    }
                }
            }

            try
            {
                Directory.Move(pFrom, pTo);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;
        }

        public static bool CopyDirectory(string pFrom, string pTo, out Exception pEx, bool pOverwrite = true)
        {
            if (!IsDirectory(pFrom, out pEx))
            {
                return false;
            }

            try
            {
                // The Visual Basic copy merges into pTo. pOverwrite decides whether same-named
                // files there are replaced or cause an exception.
                FileSystem.CopyDirectory(pFrom, pTo, pOverwrite);
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;
        }

        public static bool DspDirectoryDialog(out string pResult, string pIniPath = "")
        {
            pResult = "";

            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (pIniPath != "")
                {
                    dialog.SelectedPath = pIniPath;
                }
                // Cancel returns false with pResult left as "".
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                pResult = dialog.SelectedPath;
            }

            return true;
        }

        public static string CutExt(string pFile)
        {
            // Cuts at the last dot anywhere in the string, with the same leading-dot rule as
            // FInfo.NameWithoutExt: "a.b.c" gives "a.b".
            int pos = pFile.LastIndexOf('.');
            return pos <= 0 ? pFile : pFile.Substring(0, pos);
        }

        public static bool DivFullPath(string pFullPath, out string pPath, out string pFile, char pDelimiter = '\\')
        {
            pPath = "";
            pFile = "";

            // Splits at the last delimiter: "C:\a\b.txt" gives "C:\a" and "b.txt". A trailing
            // delimiter gives an empty file part. With no delimiter, both parts stay "" and the
            // method returns false.
            int pos = pFullPath.LastIndexOf(pDelimiter);
            if (pos < 0)
            {
                return false;
            }

            pPath = pFullPath.Substring(0, pos);
            pFile = pFullPath.Substring(pos + 1);
            return true;
        }

        public static bool DivFullPath(string pFullPath, out string pPath, out string pFile, out string pExt, char pDelimiter = '\\')
        {
            pExt = "";

            if (!DivFullPath(pFullPath, out pPath, out pFile, pDelimiter))
            {
                return false;
            }

            // Unlike CutExt, a dot at index 0 still splits: ".x" gives file "" and extension "x".
            // "b.tar.gz" gives "b.tar" and "gz".
            int pos = pFile.LastIndexOf('.');
            if (pos < 0)
            {
                return true;
            }

            pExt = pFile.Substring(pos + 1);
            pFile = pFile.Substring(0, pos);
            return true;
        }
    }
}
