/*
 * Runs an installer window driven by Setup.ini: the constructor reads the system name, zip file,
 * executables, shortcut lists and file extensions from it and shows the default target folder. The
 * install button runs Install, which trims and checks the path, extracts the zip with a progress
 * bar, and then runs the steps that find executables, edit Updater.ini, create shortcuts and write
 * registry values. Every created file, folder and shortcut is added to one shared list. If a step
 * fails, the list is used to delete what was made; if all succeed, it goes to InstallData and is
 * saved.
 */
using Real;
using Share;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Win32;
using System.Runtime.Versioning;
using System.Resources;
using System.Linq.Expressions;

namespace Setup
{
    public partial class FrmMain : Form
    {
        // クラス内定数
        private const string ExtLnk         = "lnk";                      // 拡張子

        /// <summary>
        /// Passed to IniFile by bare name, so the file is looked up relative to the working
        /// directory.
        /// </summary>
        private const string IniName        = "Setup.ini";                // iniファイル
        private const string IniSection     = "Setup";                    // セクション

        /// <summary>
        /// Numbered keys run from 00 to 99. Each index is read on its own, so gaps such as
        /// ShortCutDesk00 followed by ShortCutDesk05 still work.
        /// </summary>
        private const int    IniKeyMaxCnt   = 100;			              // Iniキーの最大数
        private const string IniKeySysName  = "SysName";                  // SysName
        private const string IniKeyZipName  = "ZipFile";                  // ZipFile
        private const string IniKeyIconName = "IconFile";                 // IconFile

        private const string IniKeyMainExe  = "MainExe";                  // MainExe
        private const string IniKeyUninstallExe  = "UninstallExe";        // UninstallExe

        /// <summary>
        /// This key names a file inside the zip. SetUpdaterIni finds it among the extracted files
        /// and writes the main executable path into its Updater section.
        /// </summary>
        private const string IniKeyUpdaterIni      = "UpdaterIni";             // Updater.ini
        private const string UpdaterIniSection     = "Updater";                // Updater
        private const string UpdaterIniKeyNowExePath = "NowExePath";           // NowExePath


        private const string IniKeyShortCutDesk    = "ShortCutDesk";           // ShortCutDesk
        private const string IniKeyShortCutStart   = "ShortCutStart";          // ShortCutStart

        private const string IniKeyRelationExe = "RelationExe";               // RelationExe
        private const string IniKeyRelationExt = "RelationExt";               // RelationExt


        private const string MsgTitle     = "{0}のインストール";
        private const string MsgDetail    = "このプログラムは{0}をインストールします。";
        private const string MsgDisablePath = 
            "管理者権限がないため、{0} にインストールできません。";

        private const string MsgAdminOn   = "管理者モード";
        private const string MsgAdminOff  = "管理者権限なし";

        private const string MsgInsNoPath = "{0}が入力されていません。";
        private const string MsgInsNoDir  = "フォルダが入力されていません。";
        private const string MsgNoneMain  = "{0} がZipファイルにありません。";
        private const string MsgNoFile    = "{0} がありません。";

        private const string MsgNotWrite  = "{0} に書き込みできません。\n";

        private const string MsgInsEndOK  = "インストールが完了しました。";
        private const string MsgInsEndNG  = "インストールに失敗しました。\n";
        private const string MsgInsCancel = "インストールをキャンセルしますか？";

        private const string MsgErrRelation     = "関連付けするプログラムが見つかりません。";
        private const string MsgErrRegistry     = "レジストリの登録に失敗しました。\n";

        /// <summary>
        /// Prefix for manifest resource names, built as assembly name plus ".Resources.", so MngImg
        /// resolves to an embedded image such as "Setup.Resources.Mng.png".
        /// </summary>
        private readonly string ResourceDir;
        private readonly string MngImg;

        
        // クラス内メンバ変数
        private readonly IniFile FIniFile 
            = new IniFile(IniName, CharCodeKind.ShiftJis_CrLf);       // Setup.ini

        private readonly string FSysName;
        /// <summary>
        /// Last folder of the install path, set in Install. It is reused as the Start menu folder
        /// name and as the file-type class key name for associations.
        /// </summary>
        private          string FDirName;

        private readonly string FMainExe;
        private readonly string FUninstallExe;
        /// <summary>
        /// Set only when UninstallExe is configured and found among the extracted files; WindowsReg
        /// reads it for UninstallString.
        /// </summary>
        private          string FUninstallExePath;

        private readonly List<string> FShortCutDesk = new List<string>();
        private readonly List<string> FShortCutStart = new List<string>();

        private readonly string FRelationExe;
        private readonly List<string> FRelationExt = new List<string>();

        /// <summary>
        /// True only while Install runs, so BtnCancel_Click does not close the form in the middle
        /// of an install.
        /// </summary>
        private bool FInstalling = false;

        // コンストラクタ
        public FrmMain()
        {
            // Designer controls must exist before the code below sets their text, images and
            // visibility.
            InitializeComponent();

            Assembly Assembly = Assembly.GetExecutingAssembly();
            ResourceDir = Assembly.GetName().Name + ".Resources.";
            MngImg = ResourceDir + "Mng.png";


            // タイトル
            FSysName = FIniFile.Get(IniSection, IniKeySysName);
            // The formatted title is shared by the window caption and the large title label.
            this.Text          = string.Format(MsgTitle, FSysName);
            LblTitle.Text = this.Text;
            LblDetail.Text = string.Format(MsgDetail, FSysName);

            // モード
            if (ToolSys.IsAdministrator())
            {
                LblMode.Text = MsgAdminOn;
                // The shield-style image is loaded from the embedded resource only in
                // administrator mode; otherwise PicMode stays empty.
                PicMode.Image = new Bitmap(Assembly.GetManifestResourceStream(MngImg));
            }
            else
            {
                LblMode.Text = MsgAdminOff;
            }

            // アイコン
            string IconFile = FIniFile.Get(IniSection, IniKeyIconName);
            // An empty IconFile key keeps the default form icon; a non-empty value is opened as an
            // icon file path.
            if (IconFile != "")
            {
                Icon = new Icon(IconFile);
            }


            // 実行ファイル
            FMainExe      = FIniFile.Get(IniSection, IniKeyMainExe);
            FUninstallExe = FIniFile.Get(IniSection, IniKeyUninstallExe);


            // 参照ボタン初期ディレクトリ
            string BasePath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            if (ToolSys.IsAdministrator())
            {
                // Only administrators get a default target, such as Program Files plus "\App" when
                // the zip's top folder is "App/". Others see a warning, and the path box stays at
                // its designer value.
                TxtDirectory.Text = BasePath + GetZipDir(true);
            }
            else
            {
                MessageBox.Show(string.Format(MsgDisablePath, BasePath));
            }

            for (int i = 0; i < IniKeyMaxCnt; i++)
            {
                string Tmp;
                // ショートカット
                Tmp = FIniFile.Get(IniSection, IniKeyShortCutDesk + i.ToString("00"));
                if (Tmp != "")
                {
                    FShortCutDesk.Add(Tmp);
                }
                Tmp = FIniFile.Get(IniSection, IniKeyShortCutStart + i.ToString("00"));
                if (Tmp != "")
                {
                    FShortCutStart.Add(Tmp);
                }
            }

            // （すべてのユーザー）
            RdoDesktopAll.Enabled = ToolSys.IsAdministrator();


            // プログラムの関連付け
            FRelationExe = FIniFile.Get(IniSection, IniKeyRelationExe);

            for (int i = 0; i < IniKeyMaxCnt; i++)
            {
                string Tmp = FIniFile.Get(IniSection, IniKeyRelationExt + i.ToString("00"));
                if (Tmp != "")
                {
                    // Extensions are stored without the dot in the ini, so "txt" becomes ".txt",
                    // ready for use as a registry key name.
                    FRelationExt.Add("." + Tmp);
                }
            }

            // The association checkbox is hidden by default and is shown and checked only when at
            // least one extension and a RelationExe are both configured.
            if (FRelationExt.Count > 0)
            {
                if (FRelationExe != "")
                {
                    ChkRelation.Visible = true;
                    ChkRelation.Checked = true;
                }
            }
            if (!ChkRelation.Checked)
            {
                LblRelation1.Visible = false;
                LblRelation2.Visible = false;
                // Shrinks the form by the height of the association block: at design size 205 + 12
                // - 165 = 52 pixels. groupBox1 is anchored top and bottom, so it shrinks with it,
                // while the bottom-anchored bar and buttons move up.
                this.Height -= LblRelation2.Top + LblRelation2.Height - ChkRelation.Top;
            }

            // タブ
            ToolForm.SetTabIndex(this, 5, 1);
        }

        // ドラッグ時にフォルダかチェックし、ドロップ許可
        private void TxtDirectory_DragEnter(object sender, DragEventArgs e)
        {
            // Rejecting is the default, so any early return leaves the drop refused.
            e.Effect = DragDropEffects.None;
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return;
            }
            string[] Files = e.Data.GetData(DataFormats.FileDrop, false) as string[];
            // Only the first dragged item is checked. The drop is accepted only if it is a
            // directory.
            if (!ToolFile.IsDirectory(Files[0], out Exception Ex))
            {
                return;
            }
            e.Effect = DragDropEffects.Copy;
        }
        private void TxtDirectory_DragDrop(object sender, DragEventArgs e)
        {
            string[] Files = e.Data.GetData(DataFormats.FileDrop, false) as string[];
            // The zip's top folder is appended so the program installs into its own subfolder of
            // the dropped folder.
            TxtDirectory.Text = Files[0] + GetZipDir(true);
        }

        // 参照ボタンクリック
        private void BtnRef_Click(object sender, EventArgs e)
        {
            // The dialog starts from the current path text; if the user cancels, the text is left
            // unchanged.
            if (!ToolFile.DspDirectoryDialog(out string Path, TxtDirectory.Text))
            {
                return;
            }

            TxtDirectory.Text = Path + GetZipDir(true);
        }

        // インストールボタンクリック
        private void BtnInstall_Click(object sender, EventArgs e)
        {
            // The Enable object is built with the cancel button and confirmation message. Install
            // polls it through IsClickBtnStop to detect a stop request.
            using (ToolForm.Enable Enable = new ToolForm.Enable(this, BtnCancel, MsgInsCancel))
            {
                List<string> Files;
                FInstalling = true;
                // Files is filled as Install goes, so even a failed run returns everything made so
                // far for rollback.
                bool Result = Install(Enable, out Files, out Exception Ex);
                FInstalling = false;


                // Hides the progress bar after both success and failure so a retry starts clean.
                Bar.Visible   = false;
                Bar.DspPercent = false;

                RdoDesktopAll.Enabled = ToolSys.IsAdministrator();

                if (!Result)
                {
                    // Rollback deletes only the paths in Files; registry values are recorded in
                    // InstallData rather than in this list.
                    DelFiles(Files);
                    // A user stop ends silently; only real failures show the error message.
                    if (Enable.IsClickBtnStop())
                    {
                        return;
                    }
                    MessageBox.Show(MsgInsEndNG + Ex.Message);
                    return;
                }

                MessageBox.Show(MsgInsEndOK);
                Close();
            }
        }

        // キャンセルボタンクリック
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Clicks while installing are ignored here, so the window stays open until Install
            // returns.
            if (FInstalling) return;

            Close();
        }

        // インストール
        private bool Install(ToolForm.Enable pEnable, out List<string> pFiles, out Exception pEx)
        {
            pFiles = new List<string>();


            // インストールパスチェック
            while (TxtDirectory.Text.Length > 0)
            {
                // Strips every trailing backslash, one per pass, e.g. "C:\Apps\App\\" becomes
                // "C:\Apps\App".
                if (TxtDirectory.Text.LastIndexOf('\\') == TxtDirectory.Text.Length - 1)
                {
                    // 末尾に\があれば削除
                    TxtDirectory.Text = TxtDirectory.Text.Substring(0, TxtDirectory.Text.Length - 1);
                    continue;
                }
                break;
            }
            if (TxtDirectory.Text == "")
            {
                pEx = new Exception(
                    string.Format(MsgInsNoPath, GrpDirectory.Text));
                return false;
            }

            // Only the last path segment is kept. A path reduced to a bare drive such as "C:" is
            // expected to yield an empty name and stop here.
            ToolFile.DivFullPath(TxtDirectory.Text, out string _, out FDirName);
            if (FDirName == "")
            {
                pEx = new Exception(MsgInsNoDir);
                return false;
            }


            // 親ディレクトリがない場合は作成する
            if (!ToolFile.MakeDirectory(TxtDirectory.Text, out pEx))
            {
                // MakeDirectory reports its own exception through pEx, so it is returned
                // unchanged.
                return false;
            }


            // zipファイル解凍
            if (!ExtractZipFile(pEnable, pFiles, out pEx))
            {
                return false;
            }


            // インストール情報
            InstallData InstallData = new InstallData(TxtDirectory.Text) {
                SysName = FSysName
            };


            // メイン実行ファイルパス取得
            if (!RegMainExe(InstallData, pFiles, out pEx))
            {
                // The main executable must be found before SetUpdaterIni and WindowsReg, because
                // both read InstallData.MainExe.
                return false;
            }

            // アンインストール実行ファイルパス取得
            if (!SetUninstallExePath(pFiles, out pEx))
            {
                // Must run before WindowsReg, which writes FUninstallExePath as UninstallString.
                return false;
            }

            // Updater.iniの修正
            if (!SetUpdaterIni(InstallData, pFiles, out pEx))
            {
                return false;
            }

            // デスクトップにショートカットを作成する
            if (!MakeShortCutDesktop(pFiles, out pEx))
            {
                return false;
            }

            // スタートメニューに登録する
            if (!RegStartMenu(pFiles, out pEx))
            {
                return false;
            }

            // インストール情報をWindowsに登録
            if (!WindowsReg(InstallData, out pEx))
            {
                return false;
            }


            // プログラムの関連付け
            if (!Relation(InstallData, pFiles, out pEx))
            {
                return false;
            }

            

            // Everything recorded in pFiles, including shortcuts and the Start menu folder, is
            // stored as the installed item list.
            foreach (string it in pFiles)
            {
                InstallData.Installs.Add(it);
            }

            if(!InstallData.Save(out pEx))
            {
                return false;
            }


            return true;
        }
        /// <summary>
        /// Builds a new Zip object on each call from the ZipFile key, so GetZipDir and
        /// ExtractZipFile each open the archive separately.
        /// </summary>
        private Zip GetZipClass()
        {
            return new Zip(FIniFile.Get(IniSection, IniKeyZipName));
        }


        // ZIPのディレクトリ取得
        private string GetZipDir(bool pAddYen = false)
        {
            // With pAddYen the result starts with a backslash, ready to append to a base folder
            // path.
            string Dir = "";
            if (pAddYen)
            {
                Dir = "\\";
            }

            Zip Zip = GetZipClass();
            List<string> EntryNames = Zip.GetFullNames(out Exception Ex);
            if (EntryNames == null)
            {
                // If the entries cannot be read, even the backslash is dropped, so callers append
                // nothing.
                return "";
            }

            // Drops the last character of the first entry name, e.g. "App/" gives "App", so the
            // result is "\App" when pAddYen is true.
            Dir += EntryNames[0].Substring(0, EntryNames[0].Length - 1);
            return Dir;
        }

        // zipファイル解凍
        private bool ExtractZipFile(ToolForm.Enable pEnable, List<string> pFiles, out Exception pEx)
        {
            Zip Zip = GetZipClass();
            List<long> Lengths = Zip.GetLengths(out pEx);
            if (Lengths == null)
            {
                return false;
            }
            long SumLengths = 0;
            foreach (long it in Lengths)
            {
                SumLengths += it;
            }
            // The maximum is the total size plus 1, so it stays at least 1 even when all entries
            // are empty; sizes 100 and 200 give 301.
            Bar.MaxValue   = SumLengths + 1;
            Bar.Value      = 0;
            Bar.Visible    = true;
            Bar.DspPercent = true;


            List<string> EntryNames = Zip.GetFullNames(out pEx);
            if (EntryNames == null)
            {
                return false;
            }
            // Sorting puts the top folder first, since it is a prefix of every other entry name.
            // The loop below starts at 1 to skip it and extracts only the rest. The path box
            // already ends with the top folder, so pCutPath 1 drops it from each entry's path.
            EntryNames.Sort();
            for (int i = 1; i < EntryNames.Count; i++)   // 0はディレクトリ名なのでパス
            {
                if (pEnable.IsClickBtnStop())
                {
                    return false;
                }

                // AddBar is passed as the progress callback, so the bar advances as each entry is
                // decompressed.
                if(!Zip.Decompress(EntryNames[i], TxtDirectory.Text, out string SavePath, out pEx, AddBar, 1)) {
                    return false;
                }
                // Each saved path is recorded at once, so a later failure can still delete it.
                pFiles.Add(SavePath);
            }

            // The install folder is added after its files, so DelFiles deletes the files first and
            // the folder afterwards.
            pFiles.Add(TxtDirectory.Text);
            return true;
        }

        // プログレスバー加算
        bool AddBar(int pCount)
        {
            // Adds the processed count reported by Zip.Decompress to the bar; it always returns
            // true.
            Bar.Value += pCount;
            return true;
        }

        // メイン実行ファイルパス取得
        private bool RegMainExe(InstallData pInstallData, List<string> pFiles, out Exception pEx)
        {
            pEx = null;

            // The main executable is required: if its name is not among the extracted paths, the
            // whole install fails.
            string ExePath = SrhFullPath(pFiles, FMainExe);
            if (ExePath == "")
            {
                pEx = new Exception(
                    string.Format(MsgNoneMain, FMainExe));
                return false;
            }
            pInstallData.MainExe = ExePath;
            return true;
        }

        // アンインストール実行ファイルパス取得
        private bool SetUninstallExePath(List<string> pFiles, out Exception pEx)
        {
            pEx = null;

            // An empty UninstallExe key means no uninstaller: the step succeeds and
            // FUninstallExePath stays unset.
            if (FUninstallExe == "")
            {
                return true;
            }

            string FullPath = SrhFullPath(pFiles, FUninstallExe);
            if (FullPath == "")
            {
                pEx = new Exception(
                    string.Format(MsgNoFile, FUninstallExe));
                return false;
            }
            FUninstallExePath = FullPath;

            return true;
        }

        // Updater.iniの修正
        private bool SetUpdaterIni(InstallData pInstallData, List<string> pFiles, out Exception pEx)
        {
            pEx = null;

            string UpdaterIni = FIniFile.Get(IniSection, IniKeyUpdaterIni);
            if (UpdaterIni == "")
            {
                return true;
            }

            string UpdaterIniPath = SrhFullPath(pFiles, UpdaterIni);
            if (UpdaterIniPath == "")
            {
                pEx = new Exception(
                    string.Format(MsgNoFile, UpdaterIni));
                return false;
            }

            IniFile IniFile = new IniFile(UpdaterIniPath, CharCodeKind.ShiftJis_CrLf);
            // A non-zero result from Set means the write failed; its message is wrapped with the
            // write-failure text.
            if (IniFile.Set(UpdaterIniSection, UpdaterIniKeyNowExePath, pInstallData.MainExe, out pEx) != 0)
            {
                pEx = new Exception(
                    string.Format(MsgNotWrite, pEx.Message));
                return false;
            }

            return true;
        }

        // 完全パス取得
        private string SrhFullPath(List<string> pFiles, string pFileName)
        {
            foreach (string it in pFiles)
            {
                // Compares names with ==, so the match is exact and case-sensitive. The first
                // match wins, and a folder whose last segment matches is returned too.
                if (Path.GetFileName(it) == pFileName)
                {
                    return it;
                }
            }
            return "";
        }

        // デスクトップにショートカットを作成する
        private bool MakeShortCutDesktop(List<string> pFiles, out Exception pEx)
        {
            pEx = null;

            if (!ChkDesktop.Checked)
            {
                return true;
            }

            Environment.SpecialFolder SpDir;
            // The all-users radio button chooses the shared desktop; otherwise the current user's
            // desktop is used.
            if (RdoDesktopAll.Checked)
            {
                SpDir = Environment.SpecialFolder.CommonDesktopDirectory;
            }
            else
            {
                SpDir = Environment.SpecialFolder.DesktopDirectory;
            }

            return MakeShortCut(pFiles, Environment.GetFolderPath(SpDir), FShortCutDesk, out pEx);
        }
        // スタートメニューに登録する
        private bool RegStartMenu(List<string> pFiles, out Exception pEx)
        {
            pEx = null;

            if (!ChkStartMenu.Checked)
            {
                return true;
            }


            Environment.SpecialFolder SpDir;
            if (RdoDesktopAll.Checked)
            {
                SpDir = Environment.SpecialFolder.CommonPrograms;
            }
            else
            {
                SpDir = Environment.SpecialFolder.Programs;
            }

            // The Start menu subfolder is named after FDirName, e.g. Programs plus "\App".
            string StartMenuFolder = Environment.GetFolderPath(SpDir) + @"\" + FDirName;
            if (!ToolFile.MakeDirectory(StartMenuFolder, out pEx))
            {
                return false;
            }
            // The folder is recorded before its shortcuts so it is part of the rollback and
            // installed lists.
            pFiles.Add(StartMenuFolder);

            return MakeShortCut(pFiles, StartMenuFolder, FShortCutStart, out pEx);
        }

        // ショートカット作成
        private bool MakeShortCut(List<string> pFiles, string pPath, List<string> pShortCut, out Exception pEx)
        {
            pEx = null;
            List<string> Files = new List<string>();

            foreach (string it in pFiles)
            {
                string FileName = Path.GetFileName(it);
                // Only paths whose file names appear in the configured shortcut list get a link.
                if (!pShortCut.Contains(FileName))
                {
                    continue;
                }

                // The .lnk suffix is added to the full file name, so "App.exe" gives
                // "App.exe.lnk".
                string LnkPath = pPath + @"\" + FileName + "." + ExtLnk;
                if (!ShortCut.Make(LnkPath, it, out pEx))
                {
                    return false;
                }

                // New links are kept in a separate list and added after the loop, because adding
                // to pFiles while it is being enumerated would throw.
                Files.Add(LnkPath);
            }

            foreach (string it in Files)
            {
                pFiles.Add(it);
            }
            return true;
        }

        // インストール情報をWindowsに登録
        private bool WindowsReg(InstallData pInstallData, out Exception pEx)
        {
            pEx = null;

            if (!ChkWindowsReg.Checked)
            {
                return true;
            }


            // (デフォルト)
            if (!WindowsRegOne(pInstallData, "", "", out pEx))
            {
                return false;
            }

            // DisplayName プログラムのタイトル
            if (!WindowsRegOne(pInstallData, "DisplayName", FSysName, out pEx))
            {
                return false;
            }

            // DisplayIcon プログラムのアイコン
            if (!WindowsRegOne(pInstallData, "DisplayIcon", pInstallData.MainExe, out pEx))
            {
                return false;
            }

            //Publisher プログラム製作者
            if (!WindowsRegOne(pInstallData, "Publisher", "サンプル工房", out pEx))
            {
                return false;
            }

            // UninstallString アンインストールプログラム
            if (FUninstallExe != "")
            {
                if (!WindowsRegOne(pInstallData, "UninstallString", FUninstallExePath, out pEx))
                {
                    return false;
                }
            }

            return true;
        }
        private bool WindowsRegOne(InstallData pInstallData, string pValueName, string pValue, out Exception pEx)
        {
            // One Uninstall subkey per system name. Each value written here records the same key
            // name again in InstallData.
            string KeyName = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + FSysName;

            if (!RegAddOne(pInstallData, KeyName, pValueName, pValue, out pEx))
            {
                return false;
            }
            return true;
        }

        // プログラムの関連付け
        private bool Relation(InstallData pInstallData, List<string> pFiles, out Exception pEx)
        {
            pEx = null;

            if (!ChkRelation.Checked)
            {
                return true;
            }

            string ExePath = SrhFullPath(pFiles, FRelationExe);
            if (ExePath == "")
            {
                pEx = new Exception(MsgErrRelation);
                return false;
            }


            return RelationRegAdd(pInstallData, ExePath, out pEx);
        }
        private bool RelationRegAdd(InstallData pInstallData, string pExePath, out Exception pEx)
        {
            const string RegKeyBase = @"Software\Classes\";

            foreach (string it in FRelationExt)
            {
                // Each extension key, e.g. Software\Classes\.txt, gets FDirName as its default
                // value; this links the extension to the class key written next.
                if (!RegAddOne(pInstallData, RegKeyBase + it, "", FDirName, out pEx))
                {
                    return false;
                }
            }

            string KeyName = RegKeyBase + FDirName;
            // The class key and its shell and open subkeys are written with empty defaults so that
            // each one is created and recorded in InstallData.
            if (!RegAddOne(pInstallData, KeyName, "", "", out pEx))
            {
                return false;
            }
            KeyName += @"\" + "shell";

            if (!RegAddOne(pInstallData, KeyName, "", "", out pEx))
            {
                return false;
            }
            KeyName += @"\" + "open";

            if (!RegAddOne(pInstallData, KeyName, "", "", out pEx))
            {
                return false;
            }
            KeyName += @"\" + "command";
            // Both paths are quoted so spaces survive, e.g. "C:\Program Files\App\App.exe" "%1",
            // where %1 is the opened file.
            string Val = "\"" + pExePath + "\"" + " \"%1\"";
            if (!RegAddOne(pInstallData, KeyName, "", Val, out pEx))
            {
                return false;
            }

            return true;
        }



        // 情報を追加
        private bool RegAddOne(InstallData pInstallData, string pKeyName, string pValueName, string pValue, out Exception pEx)
        {
            RegistryIOKind RegKind;
            // Writes to the local machine hive when the all-users button is checked, otherwise to
            // the current user, matching the shortcut locations.
            if (RdoDesktopAll.Checked)
            {
                RegKind = RegistryIOKind.LocalMachine;
            }
            else
            {
                RegKind = RegistryIOKind.CurrentUser;
            }

            if (!RegistryIO.WriteValue(pKeyName, pValueName, pValue, out pEx, RegKind))
            {
                pEx = new Exception(
                    MsgErrRegistry + pEx.Message);
                return false;
            }

            // インストール情報
            if (RdoDesktopAll.Checked)
            {
                // Keys are recorded in the list for the hive that was used.
                pInstallData.RegKeysPC.Add(pKeyName);
            }
            else
            {
                pInstallData.RegKeysUsr.Add(pKeyName);
            }
            return true;                
        }

        // ファイル、ディレクトリ削除
        private void DelFiles(List<string> pFiles)
        {
            // A null list is ignored, so the failure path can call this without a check.
            if (pFiles == null)
            {
                return;
            }

            foreach (string it in pFiles)
            {
                // Directories go through DeleteDirectory and everything else through DeleteFile.
                // Errors are discarded, so one failed delete does not stop the rest.
                if (ToolFile.IsDirectory(it, out Exception _))
                {
                    ToolFile.DeleteDirectory(it, out Exception _);
                    continue;
                }
                ToolFile.DeleteFile(it, out Exception _);
            }
        }
    }
}
