/*
 * Shows a tray balloon notification and removes its tray icon after a set time. The constructor
 * creates a visible NotifyIcon, shows its balloon for pTime milliseconds, and starts a timer with
 * the same interval that carries the icon in its Tag. Delete runs from either the timer tick or
 * application exit. It unsubscribes from ApplicationExit, disposes the timer and the icon, and
 * nulls the timer so later calls return at once. The message can also be copied to an optional
 * label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Real
{
    /// <summary>
    /// プログレスバーの代わり
    /// </summary>
    public class Notify
    {
        /// <summary>タイマー</summary>
        private Timer DelTimer;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pIcon">アイコン</param>
        /// <param name="pTitle">タイトル</param>
        /// <param name="pMsg">メッセージ</param>
        /// <param name="pLblDsp">ラベル</param>
        /// <param name="pTime">表示する時間</param>
        public Notify(Icon pIcon, string pTitle, string pMsg, Label pLblDsp = null, int pTime = 3000)
        {
            // 停止
            Delete();

            // 通知ステーションコントローラを生成
            var NotifyItem = new NotifyIcon
            {
                // 表示するアイコンを指定
                Icon = pIcon,
                // 通知バルーンのタイトルを設定
                BalloonTipTitle = pTitle,
                // 通知バルーンのコンテンツを設定
                BalloonTipText = pMsg,
                // タスクトレイにアイコンを表示
                Visible = true
            };

            // 通知バルーンを表示する
            NotifyItem.ShowBalloonTip(pTime);

            // タイマー初期
            DelTimer = new Timer
            {
                Interval = pTime,
                Tag = NotifyItem
            };
            // With the default pTime of 3000, the icon is removed 3 seconds after the balloon
            // appears.
            DelTimer.Tick += DelTick;
            DelTimer.Start();

            // アプリケーション終了
            Application.ApplicationExit += AppEnd;

            // ラベルに表示
            if (pLblDsp != null)
            {
                // The label keeps the message after the icon and balloon are gone.
                pLblDsp.Text = pMsg;
            }
        }

        /// <summary>
        /// タイマーティック
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void DelTick(object sender, EventArgs e)
        {
            Delete();
        }

        /// <summary>
        /// アプリケーション終了
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void AppEnd(object sender, EventArgs e)
        {
            Delete();
        }
        
        /// <summary>
        /// 破棄
        /// </summary>
        private void Delete()
        {
            // A null timer means cleanup already ran, so a tick and an exit event both reaching
            // Delete do no double dispose.
            if (DelTimer == null)
            {
                return;
            }
            // Detaching from the static ApplicationExit event drops the reference it holds to this
            // instance.
            Application.ApplicationExit -= AppEnd;
            DelTimer.Stop();
            ((NotifyIcon)DelTimer.Tag).Dispose();
            DelTimer.Dispose();
            DelTimer = null;
        }
    }
}
