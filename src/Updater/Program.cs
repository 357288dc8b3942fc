/*
 * Works as an updater placed beside a program. It reads the program's path and the sources of
 * newer copies from Updater.ini in its own folder, and first refreshes that ini from a newer copy.
 * Run without arguments, it compares write times and, once the user confirms, starts a second copy
 * of itself with the source key as its argument. That second copy waits for the program's
 * processes to end, swaps the executable by moving it aside and copying or downloading the new
 * one, and then restarts the program. The outcome of each copy or download passes through the
 * shared FileGetResult and FileGetEx, because a download reports only through DownloadCompleted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Updater
{
    internal static class Program
    {
        private const string IniName = "Updater.ini"; //自信と同じフォルダにある
        private const string IniSection = "Updater";  //セクション[Updater]
        private const string IniKeyNewIniPath = "NewIniPath";      //最新のIniファイルのパス(絶対パスで)
        private const string IniKeyNewIniUrl = "NewIniUrl";        //最新のIniファイルのWeb URL
        private const string IniKeyUpdateExe = "UpdateExe";        //更新するアプリケーションの種類
        private const string IniKeyNowExePath = "NowExePath";      //実行しているアプリケーションのパス
        private const string IniKeyNewExePath = "NewExePath";      //最新版のアプリケーションのパス
        private const string IniKeyNewExeUrl = "NewExeUrl";        //最新版のWebアプリケーションのパス
        private const string IniKeyNewHistoryPath = "NewHistoryPath";//最新の更新履歴パス
        private const string IniKeyNewHistoryUrl = "NewHistoryUrl";//最新の更新履歴URL

        private const string MsgErrExistProcess = "プログラムが実行中のため、更新できません。";
        private const string MsgErrNotExist = "最新実行ファイルパスの設定が間違っています。\n" +
                                                "最新実行ファイルを選択してください。";
        private const string MsgErrGetNew = "最新実行ファイルの更新日時の取得に失敗しました。\n";
        private const string MsgErrGetNow = "実行ファイルの更新日時の取得に失敗しました。\n";
        private const string MsgErrNoneAuth = "最新のプログラムがありますが、管理者権限がないため更新できません。";
        private const string MsgErrUpFile = "{0}の更新に失敗しました。\n";
        /// <summary>
        /// Polled in 100 ms steps, so the wait makes at most 100 process checks.
        /// </summary>
        private const int SleepMSec = 10000; //待機時間

        private const string HistoryFile = "History.txt";
        private static string NowExePath; //最後に実行していたパス
        /// <summary>
        /// Set before or during each copy or download and read right after it. UpdateExist,
        /// UpdateFile and DownloadCompleted all share it.
        /// </summary>
        private static bool FileGetResult;
        private static Exception FileGetEx;               //アップデートで失敗にり発生した例外
        /// <summary>
        /// Created before Main runs. UpdateIniFile replaces it after a newer ini has been put in
        /// place.
        /// </summary>
        private static Real.IniFile IniFile = new Real.IniFile(IniFilePath(), Real.CharCodeKind.ShiftJis_CrLf);
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            NowExePath = IniFile.Get(IniSection, IniKeyNowExePath, "");
            if (NowExePath == "") {    //USB実行のみ
                return 0;
            }
            // The local path is tried before the URL. If the first call replaces the ini, the
            // reloaded file decides whether, and where, the second call looks.
            UpdateIniFile(true, IniKeyNewIniPath);
            UpdateIniFile(false, IniKeyNewIniUrl);

            // Without arguments this run only checks. With a key name as its argument, it is the
            // relaunched copy that does the replacement.
            if (args.Length < 1) {
                // A value of 0 or a missing value turns checks off. A value of 1 asks the user and
                // updates, and any other positive value only reports that a newer file exists.
                int updMode = IniFile.Get<int>(IniSection, IniKeyUpdateExe, 0);
                if (updMode < 1) {
                    return 0;
                }
                // Returns 1 when a newer executable was found and either the user agreed, which
                // starts a second updater, or the mode only reports.
                if (UpdateExist(updMode, IniKeyNewExePath)) {
                    return 1;
                }
                if (UpdateExist(updMode, IniKeyNewExeUrl)) {
                    return 1;
                }
                return 0;
            }

            //自分と同じ名前のプロセスが１つもなくなるまで待つ
            var processName = Path.GetFileNameWithoutExtension(NowExePath);
            int ms;
            // ms reaches SleepMSec only if every poll still found a process, which is how the
            // check below tells a timeout from an early break.
            for (ms = 0; ms < SleepMSec; ms += 100) {
                Process[] processes = Process.GetProcessesByName(processName);
                if (processes.Length < 1) {//プロセスがないので終了
                    break;
                }
                Thread.Sleep(100);
            }
            if (ms >= SleepMSec) {    //長かったのでそのまま終了
                MessageBox.Show(MsgErrExistProcess);
                return 0;
            }

            // The argument must be one of the two key names that UpdateExist passes on restart.
            // Anything else exits without changes.
            if (args[0] == IniKeyNewExePath) {
                UpdateFile(true, IniKeyNewExePath, NowExePath, true);
            }
            else {
                if (args[0] == IniKeyNewExeUrl) {
                    UpdateFile(false, IniKeyNewExeUrl, NowExePath, true);
                }
                else {
                    return 0;
                }
            }
            //アップデート後のソフトを実行する

            try {
                // The program is restarted even after UpdateFile failed, because a failed copy or
                // download makes UpdateFile try to move the old file back. Start errors are
                // ignored.
                Process.Start(NowExePath);
            }
            catch {
            }
            return 0;
        }
        /// <summary>
        /// ファイル名
        /// </summary>
        /// <returns></returns>
        private static string IniFilePath() => Path.GetDirectoryName(Application.ExecutablePath) + "\\" + IniName;
        /// <summary>
        /// 更新が存在するか
        /// </summary>
        /// <param name="pUpMode">1:更新する、2:更新しない</param>
        /// <param name="pIniKey"></param>
        /// <returns></returns>
        private static bool UpdateExist(int pUpMode, string pIniKey)
        {
            // An empty key means there is no source, so nothing is checked.
            string path = IniFile.Get(IniSection, pIniKey, "");
            if (path == "") {
                return false;
            }

            if (pIniKey == IniKeyNewExePath) {
                // When the local file is missing, the user may pick one. The choice is stored
                // under the same key, so later reads of that key, including UpdateFile's, use it.
                if (!Real.ToolFile.IsFile(path, out Exception _)) {
                    MessageBox.Show(MsgErrNotExist);
                    if (!Real.ToolFile.DspFileDialog(out path, "", path)) {
                        return false;
                    }
                    IniFile.Set(IniSection, pIniKey, path, out _);
                }
            }

            //最新ファイルの更新日時を取る
            DateTime? newTime;
            Exception ex;
            if (pIniKey == IniKeyNewExePath) {
                newTime = Real.ToolFile.GetWriteTime(path, out ex);
            }
            else {
                newTime = Real.ToolWeb.GetWriteTime(path, out ex);
            }
            if (!newTime.HasValue) {
                MessageBox.Show(MsgErrGetNew + ex.Message);
                return false;
            }

            //実行ファイルが更新されているか確認する
            DateTime? nowTime = Real.ToolFile.GetWriteTime(NowExePath, out Exception et);
            if (!nowTime.HasValue) {
                MessageBox.Show(MsgErrGetNow + et.Message);
                return false;
            }
            // Equal times count as up to date, so only a strictly newer copy continues. For
            // example, 10:00 installed against a 10:00 copy returns false.
            if (nowTime.Value >= newTime.Value) {
                //最新なのでパス
                return false;
            }
            if (pUpMode != 1) {
                return true;
            }
            // Starting at true makes the step count as a success when the ini names no history
            // source.
            FileGetResult = true;
            //更新履歴を取る
            //NowExePathと同じフォルダに保存する
            string historyPath = Path.GetDirectoryName(NowExePath) + "\\" + HistoryFile;
            if (pIniKey == IniKeyNewExePath) {
                string newHistoryPath = IniFile.Get(IniSection, IniKeyNewHistoryPath, "");
                if (newHistoryPath != "") {
                    FileGetResult = Real.ToolFile.CopyFile(newHistoryPath, historyPath, out FileGetEx, true);
                }
            }
            else {
                string newHistoryUrl = IniFile.Get(IniSection, IniKeyNewHistoryUrl, "");
                if (newHistoryUrl != "") {
                    // DownloadCompleted sets FileGetResult and FileGetEx before this dialog
                    // closes.
                    new Real.FrmDownLoadFile(newHistoryUrl, historyPath, DownloadCompleted).ShowDialog();
                }
            }
            if (!FileGetResult) {
                // This is an exact type match, so a subclass of UnauthorizedAccessException gets
                // the general message.
                if (FileGetEx.GetType() == typeof(System.UnauthorizedAccessException)) {
                    MessageBox.Show(MsgErrNoneAuth);
                }
                else {
                    MessageBox.Show(FileGetEx.Message);
                }
                return false;
            }

            var historyData = new HistoryData(historyPath);

            var frmConfirm = new FrmConfirm(historyData, NowExePath);
            if (frmConfirm.ShowDialog() != DialogResult.OK) {
                return false;
            }

            //更新ができたので、アップデートアプリケーションを実行する
            try {
                // The second instance receives pIniKey as args[0], which Main compares with the
                // two key names.
                Process.Start(Application.ExecutablePath, pIniKey);
            }
            catch {
                return false;
            }
            return true;
        }
        private static void UpdateIniFile(bool pFile, string pIniKey)
        {
            // Replaces the updater's own ini with a newer copy from a file path or a URL, judged
            // by write time. Any failed step ends the method quietly, without a message.
            string path = IniFile.Get(IniSection, pIniKey, "");
            if (path == "") {
                return;
            }
            DateTime? newDateTime;
            if (pFile) {
                newDateTime = Real.ToolFile.GetWriteTime(path, out Exception _);
            }
            else {
                newDateTime = Real.ToolWeb.GetWriteTime(path, out Exception _);
            }
            if (!newDateTime.HasValue) {
                return;
            }
            DateTime? nowDateTime = Real.ToolFile.GetWriteTime(IniFilePath(), out Exception _);
            if (!nowDateTime.HasValue) {
                return;
            }
            if (nowDateTime.Value >= newDateTime.Value) {
                return;
            }
            // pDspErrMsg is false here. A result of 0 (no path) or -1 (failure) leaves the current
            // ini in use.
            int rtn = UpdateFile(pFile, pIniKey, IniFilePath(), false);
            if (rtn < 1) {
                return;
            }
            //正常につながれたので、ファイルをだめにしているかもしれないので取得
            IniFile = new Real.IniFile(IniFilePath(), Real.CharCodeKind.ShiftJis_CrLf);
            // NowExePath from the old ini is written into the fresh one, because Main and
            // UpdateExist depend on it.
            IniFile.Set(IniSection, IniKeyNowExePath, NowExePath, out Exception _);
        }
        /// <summary>
        /// ファイルを更新する
        /// </summary>
        /// <param name="pFile">ファイルパスかURLか</param>
        /// <param name="pIniKey">指定Key</param>
        /// <param name="pNowPath">更新するファイル</param>
        /// <param name="pDspErrMsg">エラーメッセージ表示するか</param>
        /// <returns>1:成功、-1:失敗</returns>
        private static int UpdateFile(bool pFile, string pIniKey, string pNowPath, bool pDspErrMsg)
        {
            // Returns 0 when the key has no path. Returns -1 when moving the current file aside or
            // fetching the new one fails. Returns 1 once the new file is in place.
            string NewPath = IniFile.Get(IniSection, pIniKey, "");
            if (NewPath == "") {
                return 0;
            }
            //Exeがないときは例外が出るので、仮のファイルに移動しておく
            string rndPath = Real.ToolFile.GetRndTempFileName();
            // An UnauthorizedAccessException of exactly that type gets the permission message. Any
            // other exception gets the file name and the exception's message.
            if (!Real.ToolFile.MoveFile(pNowPath, rndPath, out Exception ex, true)) {
                if (ex.GetType() == typeof(System.UnauthorizedAccessException)) {
                    if (pDspErrMsg) {
                        MessageBox.Show(MsgErrNoneAuth);
                    }
                }
                else {
                    if (pDspErrMsg) {
                        MessageBox.Show(string.Format(MsgErrUpFile, pNowPath) + ex.Message);
                    }
                }
                return -1;
            }
            if (pFile) {
                // Both branches leave their outcome in FileGetResult and FileGetEx, so the check
                // below works for a copy and a download alike.
                FileGetResult = Real.ToolFile.CopyFile(NewPath, pNowPath, out FileGetEx, true);
            }
            else {
                new Real.FrmDownLoadFile(NewPath, pNowPath, DownloadCompleted).ShowDialog();
            }
            if (!FileGetResult) {
                //元に戻す
                Real.ToolFile.MoveFile(rndPath, pNowPath, out Exception _, true);
                if (pDspErrMsg) {
                    MessageBox.Show(string.Format(MsgErrUpFile, pNowPath) + FileGetEx.Message);
                }
                return -1;
            }
            //作業中ファイルを削除
            Real.ToolFile.DeleteFile(rndPath, out Exception _);
            return 1;
        }
        /// <summary>
        /// ダウンロード完了後
        /// </summary>
        private static int DownloadCompleted(bool pResult, Exception pEx)
        {
            // Only records the outcome. The caller reads it after ShowDialog returns.
            FileGetResult = pResult;
            if (!pResult) {
                // Takes one level of InnerException when there is one. The message and exact type
                // of that exception decide what UpdateExist and UpdateFile show.
                FileGetEx = pEx.InnerException ?? pEx;
            }
            return 0;
        }
    }
}
