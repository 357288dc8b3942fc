/*
 * Windows Forms helpers. SetTabIndex numbers controls row by row by screen position, GetMousePos
 * gives the cursor in form coordinates, and Enable locks a form during long work. Enable is meant
 * for a using block: its constructor disables the controls and hooks the stop button. The worker
 * polls IsClickBtnStop to pump messages and learn whether stop was confirmed. Dispose then
 * re-enables only the controls that were enabled before the lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Real {
	public class ToolForm {
		public static void SetTabIndex( Form pForm, int pTopDif = 5, int pSep = 1 ) {
			int index = 0;
			SetTabIndex( pForm, pTopDif, ref index, pSep );
		}
		public static Point GetMousePos( Form pForm ) => pForm.PointToClient( Cursor.Position );
		public class Enable: IDisposable {
			private readonly Form Form;
			private readonly Button BtnStop;
			private readonly string StopMsg;
			//  待ちの前から無効なコントロール
			private readonly List<Control> Disabled = new List<Control>();
			/// <summary>
			/// Disables every control on pForm but re-enables the form itself and pBtnStop with its
			/// parents, so only the stop button responds during long work. With a null pForm nothing
			/// is changed.
			/// </summary>
			public Enable( Form pForm = null, Button pBtnStop = null, string pStopMsg = "" ) {
				Form = pForm;
				BtnStop = pBtnStop;
				StopMsg = pStopMsg;
				if( Form == null ) return;
				Form.Cursor = Cursors.WaitCursor;
				Set( Form, false );
				Form.Enabled = true;
				if( BtnStop != null ) {
					for( Control control = BtnStop; control != null; control = control.Parent ) control.Enabled = true;
					BtnStop.Click += BtnStop_Click;
				}
			}
			public bool IsClickBtnStop() {
				if( BtnStop == null ) return false;
				Application.DoEvents();
				// The click handler disables the button once stop is confirmed, so a disabled
				// button is the stop signal. DoEvents is what lets that click run during
				// synchronous work.
				return ! BtnStop.Enabled;
			}
			public void Dispose() {
				if( Form == null ) return;
				if( BtnStop != null ) {
					BtnStop.Click -= BtnStop_Click;
					BtnStop.Enabled = false;
				}
				// Re-enables every control except those that were disabled before the lock.
				Set( Form, true );
				Form.Cursor = Cursors.Default;
			}
			/// <summary>
			/// Children are visited before their parent so that each Enabled value is read before
			/// the parent is disabled, since a child of a disabled parent reports false.
			/// </summary>
			private void Set( Control pControl, bool pEnable ) {
				foreach( Control control in pControl.Controls ) {
					Set( control, pEnable );
				}
				if( ! pEnable && ! pControl.Enabled ) Disabled.Add( pControl );
				pControl.Enabled = pEnable && ! Disabled.Contains( pControl );
			}
			private void BtnStop_Click( object sender, EventArgs e ) {
				if( StopMsg != "" ) {
					DialogResult result =
							MessageBox.Show( StopMsg, "", MessageBoxButtons.OKCancel );
					// Cancel in the confirmation leaves the button enabled, so the work continues.
					if( result != DialogResult.OK ) return;
				}
				BtnStop.Enabled = false;
			}
		}
		/// <summary>
		/// Sorts the direct children by Top and cuts them into rows. A control starts a new row
		/// when its Top exceeds the previous control's Top by more than pTopDif: with Tops 10, 13,
		/// 30 and pTopDif 5, 13 joins 10 and 30 starts a row. Each row is numbered left to right in
		/// steps of pSep, and then each child container continues the same counter.
		/// </summary>
		private static void SetTabIndex( Control pControl, int pTopDif, ref int pTabIndex, int pSep ) {
			List<Control> ctrls = new List<Control>();
			foreach( Control ctrl in pControl.Controls ) {
				ctrls.Add( ctrl );
			}
			ctrls.Sort( ( x, y ) => x.Top - y.Top );
			for( int idx = 0; idx < ctrls.Count; ) {
				List<Control> ctrlsWK = new List<Control>();
				int top = int.MaxValue;
				for( ; idx < ctrls.Count; ) {
					if( ctrls[idx].Top - pTopDif > top ) break;
					top = ctrls[idx].Top;
					ctrlsWK.Add( ctrls[idx] );
					idx++;
				}
				if( ctrlsWK.Count < 1 ) break;
				ctrlsWK.Sort( ( x, y ) => x.Left - y.Left );
				foreach( Control work in ctrlsWK ) {
					work.TabIndex = pTabIndex;
					pTabIndex += pSep;
				}
			}
			foreach( Control ctrl in pControl.Controls ) {
				SetTabIndex( ctrl, pTopDif, ref pTabIndex, pSep );
			}
		}
	}
}
