/*
 * Turns raw mouse-down events into separate single-click and double-click calls. The first
 * MouseDown stores its event args and starts a timer set to the system double-click time. A second
 * press before the timer ticks calls the double-click callback; a tick with no second press calls
 * the single-click callback. The Click flag and the stored args are the state MouseDown and
 * Timer_Tick share.
 */
using System;
using System.Windows.Forms;

namespace Real
{
    /// <summary>
    /// ダブルクリック可能な、マウスクリックイベントの備品
    /// </summary>
    public class MouseClick
    {        
        /// <summary>ダブルクリックするまで一時待機するための変数</summary>        
        private bool Click;
        /// <summary>次のクリック処理でパラメータにしたい変数</summary>
        private MouseEventArgs MouseEventArgs;
        /// <summary>タイマー</summary>
        private readonly Timer Timer = new Timer
        { Interval = SystemInformation.DoubleClickTime };
        /// <summary>オリジナル処理クリック時</summary>
        private readonly Func<MouseEventArgs, int> FncClick;
        /// <summary>オリジナル処理ダブルクリック時</summary>
        private readonly Func<MouseEventArgs, int> FncDblClick;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pFncClick">オリジナル処理クリック時</param>
        /// <param name="pFncDblClick">オリジナル処理ダブルクリック時</param>
        public MouseClick(Func<MouseEventArgs, int> pFncClick, Func<MouseEventArgs, int> pFncDblClick)
        {
            Timer.Tick += Timer_Tick;
            FncClick = pFncClick;
            FncDblClick = pFncDblClick;            
        }

        /// <summary>
        /// MouseDownに載せてください
        /// </summary>
        /// <param name="e">EventArgs</param>
        public void MouseDown(MouseEventArgs e)
        {
            // １回目のクリック
            if (Click == false)
            {
                // Both callbacks receive these first-press args; a second press's args are never
                // passed on.
                Click = true;
                MouseEventArgs = e;              
                Timer.Start();
            }
            // ２回目のクリック
            else
            {
                // Stopping the timer first keeps the pending tick from also firing the
                // single-click callback.
                Timer.Stop();
                Click = false;                
                FncDblClick(MouseEventArgs);
            }
        }

        /// <summary>
        /// Timerク
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping here makes each timer start fire once, and clearing Click lets the next
            // press begin a new pair.
            Timer.Stop();            
            Click = false;

            // シングルクリック時の処理
            FncClick(MouseEventArgs);                        
        }
    }
}
