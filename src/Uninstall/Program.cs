/*
 * Entry point: sets visual styles and text rendering, then runs FrmMain's message loop until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace Uninstall
{
static class Program
{
    /// <summary>
    /// アプリケーションのメイン エントリ ポイントです。
    /// </summary>
    [STAThread]
    static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new FrmMain());
    }
}
}
