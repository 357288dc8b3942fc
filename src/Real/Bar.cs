/*
 * Draws a progress bar inside a PictureBox: each accepted Value assignment renders a bitmap filled
 * from the left to Value/MaxValue of the control width. It then shows the same ratio as a whole
 * percent in a Label placed on the parent, beside the control. The label is created on first use
 * only once the control has a parent, and it is removed and disposed when DspPercent is turned
 * off.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Real {
	public class Bar : PictureBox {
		private double mMaxValue = 1;
		[Description("最大値")]
		/// <summary>
		/// 最大値
		/// </summary>
		public double MaxValue {
			get => mMaxValue;
			set {
				// Zero and negative maxima are ignored, so the divisions in Dsp and DspLblPercent
				// never divide by zero; changing the maximum does not redraw the bar.
				if (value <= 0) { return; }
				mMaxValue = value;
			}
		}

		private const int LblPercentLeft = 5;
		private double mValue = 0;
		private SolidBrush SolidBrush = new SolidBrush(default(Color));
		[Description("現在値")]
		public double Value {
			get => mValue;
			set {
				if (value < 0) { return; }
				mValue = value;
				Dsp();
			}
		}

		private Color mColor;
		[Description("色")]
		public Color Color {
			get => mColor;
			set {
				mColor = value;
				// The brush is replaced, not recolored, and the new color appears only at the next
				// Dsp.
				SolidBrush?.Dispose();
				SolidBrush = new SolidBrush(mColor);
			}
		}

		private int DspWidth;
		private int PreWidth;
		public void Dsp() {
			// E.g. Value 3, MaxValue 4, Width 200 gives 150 pixels; a Value above MaxValue is not
			// clamped.
			var bar = (int)((Value / MaxValue) * Width);
			// Skips the redraw and DoEvents when neither the bar width nor the control width has
			// changed; the percent label is still updated.
			if (DspWidth == bar && PreWidth == Width) {
				DspLblPercent();
				return;
			}

			DspWidth = bar;
			PreWidth = Width;
			// 置き換える前の画像は破棄する
			var vOldImage = Image;
			if(Width > 0 && Height > 0) {
				var bitmap = new Bitmap(Width, Height);
				using (var g = Graphics.FromImage(bitmap)) {
					g.FillRectangle(SolidBrush, 0, 0, bar, Height);
				}
				Image = bitmap;
			} else {
				Image = null;
			}
			vOldImage?.Dispose();
			// 即時再描画
			Update();

			DspLblPercent();
			if (mCallDoEvents) {
				Application.DoEvents();
			}
		}

		private bool mDspPercent = true;
		[Description("割合表示")]
		public bool DspPercent {
			get => mDspPercent;
			set {
				mDspPercent = value;
				DspLblPercent();
			}
		}

		private bool mCallDoEvents = false;
		[Description("DoEventsのコール")]
		public bool CallDoEvents {
			get => mCallDoEvents;
			set {
				mCallDoEvents = value;
			}
		}

		private Label mLblPercent = null;
		private Label LblPercent {
			get {
				if(Parent != null && mLblPercent == null) {
					mLblPercent = new Label() {
						Top = Top,
						TextAlign = ContentAlignment.MiddleLeft,
					};
					Parent.Controls.Add(mLblPercent);
				}
				return mLblPercent;
			}
			set {
				if(mLblPercent != null) {
					Parent.Controls.Remove(mLblPercent);
					mLblPercent.Dispose();
				}
				mLblPercent = value;
			}
		}

		private void DspLblPercent() {
			if (!DspPercent) {
				LblPercent = null;
				return;
			}
			if(LblPercent == null) {
				return;
			}

			LblPercent.Left = Left + Width + LblPercentLeft;
			// Truncates toward zero: Value 3 of MaxValue 4 shows 75%, and 0.999 of 1 shows 99%.
			LblPercent.Text = ((int)((Value / MaxValue) * 100)).ToString() + "%";
			LblPercent.Update();
		}
	}
}
