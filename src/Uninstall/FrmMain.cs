/*
 * Runs the uninstaller window. The constructor loads the install data, puts its system name into
 * the caption and the two labels, and warns when the process lacks administrator rights. When the
 * user confirms, the uninstall runs inside a ToolForm.Enable scope. It deletes the installed files
 * with a progress bar, then deletes the registry keys for the current user and the local machine.
 * Finally it reports how many file deletions failed and closes the form.
 */
using System;
using System.Windows.Forms;
using Real;
using Share;

namespace Uninstall
{
public partial class FrmMain : Form
{
    // 文言
    const string MsgTitle = "{0}のアンインストール";
    const string MsgDetail = "このプログラムは{0}をアンインストールします。";
    const string MsgNotAdmin = "管理者権限で実行されていないため、一部のファイルは削除できません。";
    const string MsgUninsChk = "アンインストールしますか？";
    const string MsgUninsEndOK = "アンインストールしました。";
    const string MsgUninsEndAfter = "{0}個のファイルは再起動後に削除されます。";
    const string MsgUninsEndNG = "{0}個のファイルは削除されませんでした。";

    /// <summary>インストールデータ</summary>
    readonly InstallData InstallData;

    public FrmMain()
    {
        InitializeComponent();

        // データ取得の初期化
        InstallData = new InstallData("");
        // Load must run before the display lines, because they read SysName from the loaded data.
        InstallData.Load();

        // 表示の初期化
        Text = string.Format(MsgTitle, InstallData.SysName);
        LblTitle.Text = Text;
        LblDetail.Text = string.Format(MsgDetail, InstallData.SysName);

        // 管理者として実行されていない場合の処理
        if (ToolSys.IsAdministrator() == false)
        {
            MessageBox.Show(MsgNotAdmin, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>キャンセル押下</summary>
    void BtnCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>アンインストール押下</summary>
    void BtnUninstall_Click(object sender, EventArgs e)
    {
        // アンインストールしますか？
        DialogResult result = MessageBox.Show(MsgUninsChk, "", MessageBoxButtons.OKCancel);
        // Any answer other than OK, including closing the dialog, leaves files and registry
        // untouched.
        if (result != DialogResult.OK)
        {
            return;
        }

        // The scope object is disposed when the block ends, even if ExecUninstall throws.
        using (new ToolForm.Enable(this, null, ""))
        {
            // アンインストール実行
            int errNum = ExecUninstall();

            // アンインストール終了のメッセージ表示
            if (errNum == 0)
            {
                // アンインストールしました
                MessageBox.Show(MsgUninsEndOK);
            }
            else
            {
                // A nonzero count picks its wording by admin status alone. For example, 3 failures
                // as non-admin show "3個のファイルは削除されませんでした。".
                if (ToolSys.IsAdministrator() == true)
                {
                    // {0}個のファイルは再起動後に削除されます。
                    MessageBox.Show(string.Format(MsgUninsEndAfter, errNum.ToString()));
                }
                else
                {
                    // {0}個のファイルは削除されませんでした。
                    MessageBox.Show(string.Format(MsgUninsEndNG, errNum.ToString()));
                }
            }

            // Close sits inside the using block, so the form closes after whichever message was
            // shown.
            Close();
        }
    }

    /// <summary>アンインストール実行する</summary>
    /// <returns>アンインストール結果</returns>
    /// <remarks>0:成功 それ以外:エラー件数</remarks>
    int ExecUninstall()
    {
        // プログレスバーの初期化
        Bar.MaxValue = InstallData.Installs.Count;
        // MaxValue is the install entry count, so with 40 entries the bar is full at 40. DelFile
        // receives the bar itself.
        Bar.Value = 0;
        Bar.Visible = true;
        Bar.DspPercent = true;

        // インストールファイルを消す。
        int errNum = InstallData.DelFile(Bar);

        // インストールのレジストリを削除する
        DelReg();

        // プログレスバーを隠す
        Bar.Visible = false;
        Bar.DspPercent = false;

        // 削除のエラーカウントを返す
        return errNum;
    }

    /// <summary>
    /// インストールのレジストリを削除する
    /// </summary>
    void DelReg()
    {
        // ユーザー
        foreach (string key in InstallData.RegKeysUsr)
        {
            // Registry deletions return nothing here, so only file failures count toward the
            // reported error number.
            RegistryIO.DelKey(key, "", RegistryIOKind.CurrentUser);
        }

        // ローカル
        foreach (string key in InstallData.RegKeysPC)
        {
            RegistryIO.DelKey(key, "", RegistryIOKind.LocalMachine);
        }
    }
}
}
