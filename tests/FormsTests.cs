/*
 * Drives the shared WinForms controls and helpers without a user: the percent bar, the history
 * combo box, the message box, the version form, the notification, the alignment picker, the
 * drag-and-drop helpers, the clipboard, the click detector, the form-enabling guard and the
 * single-instance guard. Private handlers and fields are reached by reflection. Pump runs the
 * message loop so that timers and deferred work can fire inside a test. Results are read back from
 * the controls' visible state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Real.Tests
{
    public class FormsTests
    {
        /// <summary>Pumps messages until pDone or ten seconds.</summary>
        internal static void Pump(Func<bool> pDone)
        {
            // The deadline stops a condition that never comes true from hanging the run; callers
            // assert afterwards, so a timeout shows up as a failed assertion.
            var end = DateTime.Now.AddSeconds(10);
            // DoEvents lets timer ticks and posted messages run on this thread, and the short
            // sleep keeps the loop from spinning.
            while (!pDone() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        /// <summary>
        /// Builds a file-drop event carrying pPaths and invokes the named protected Control method,
        /// OnDragEnter or OnDragDrop, directly. Handlers attached to the control therefore run as
        /// in a real drag, and the returned args expose the Effect they chose.
        /// </summary>
        static DragEventArgs Drag(Control pControl, string pHandler, params string[] pPaths)
        {
            var e = new DragEventArgs(new DataObject(DataFormats.FileDrop, pPaths), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
            typeof(Control).GetMethod(pHandler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(pControl, new object[] { e });
            return e;
        }

        [Fact]
        public void BarShowsTheTruncatedPercentBesideItself()
        {
            using (var form = new Form())
            {
                // The percent label turns up among the form's controls, which is why the bar is
                // put on a form before values are set.
                var bar = new Bar { Color = Color.Lime, Width = 200, Height = 20, Left = 10 };
                form.Controls.Add(bar);
                bar.MaxValue = 120;
                bar.Value = 30;
                var label = form.Controls.OfType<Label>().Single();
                // The percent is 30 * 100 / 120 = 25. The label sits 5 pixels past the bar's right
                // edge: 10 + 200 + 5 = 215.
                Assert.Equal("25%", label.Text);
                Assert.Equal(215, label.Left);
                // A MaxValue of 0 is rejected and the previous 120 is kept.
                bar.MaxValue = 0;
                Assert.Equal(120, bar.MaxValue);
                // Turning DspPercent off removes the label from the form.
                bar.DspPercent = false;
                Assert.Empty(form.Controls.OfType<Label>());
            }
            // A bar with no parent still has to accept a Value; the test passes as long as this
            // does not throw.
            using (var plain = new Bar { Width = 10, Height = 5 })
            {
                plain.Value = 1;
            }
        }

        [Fact]
        public void CmbHistoryKeepsTheNewestFirstAndLoadsItBack()
        {
            string file = Path.Combine(Helper.NewDir(), "history.dat");
            using (var form = new Form())
            {
                // HistoryCnt caps the list at three entries, and FileName is the file the history
                // is saved to and loaded from.
                var cmb = new CmbHistory { FileName = file, HistoryCnt = 3 };
                form.Controls.Add(cmb);
                // Re-adding an entry moves it to the front instead of duplicating it, and the
                // oldest entry falls off: a, b, c, a, d leaves d, a, c.
                foreach (string value in new[] { "a", "b", "c", "a", "d" }) { Assert.True(cmb.Add(value, out _)); }
                Assert.Equal(new[] { "d", "a", "c" }, cmb.Items.Cast<object>().Select(o => o.ToString()));
                Assert.True(cmb.Add("a", out _));
                Assert.Equal(new[] { "a", "d", "c" }, cmb.Items.Cast<object>().Select(o => o.ToString()));
                // A value typed into the box is added like any other, and the oldest entry, c,
                // drops out.
                cmb.Text = "e";
                Assert.True(cmb.Add(cmb.Text, out _));
                Assert.Equal(new[] { "e", "a", "d" }, cmb.Items.Cast<object>().Select(o => o.ToString()));

                // A fresh combo box on the same file reads the history back in the same order.
                var loaded = new CmbHistory { FileName = file };
                Assert.True(loaded.Load(out _));
                Assert.Equal(new[] { "e", "a", "d" }, loaded.Items.Cast<object>().Select(o => o.ToString()));
            }
        }

        [Fact]
        public void MsgBoxButtonsGiveTheirResults()
        {
            var shown = new Label();
            // The label passed in receives the message text. OKCancel puts two buttons in the
            // box's single panel.
            using (var box = new MsgBox(null, "確認", shown, MessageBoxButtons.OKCancel))
            {
                Assert.Equal("確認", shown.Text);
                box.Show();
                // Sorting by Left makes the checked order match the on-screen order, left to
                // right.
                var buttons = box.Controls.OfType<Panel>().Single().Controls.OfType<Button>().OrderBy(b => b.Left).ToList();
                Assert.Equal(new[] { "OK", "キャンセル" }, buttons.Select(b => b.Text));
                // Clicking Cancel and then OK shows that each button sets its own DialogResult.
                buttons[1].PerformClick();
                Assert.Equal(DialogResult.Cancel, box.DialogResult);
                buttons[0].PerformClick();
                Assert.Equal(DialogResult.OK, box.DialogResult);
            }
        }

        [Fact]
        public void FrmVersionShowsTheVersionAndYear()
        {
            using (var owner = new Form { Left = 100, Top = 100, Width = 800, Height = 600 })
            using (var form = new FrmVersion(owner, "Real", RealNoteBook.Def.ProgramImg, 2021))
            {
                Assert.Equal("Real Version 1.0.0.0", Helper.Field<Label>(form, "LblVersion").Text);
                Assert.Equal("Copyright (C) 2021 Sample Corp.", Helper.Field<Label>(form, "LblCopyright").Text);
                Assert.NotNull(Helper.Field<PictureBox>(form, "PicIcon").Image);
                // The form is centred horizontally on its owner: left = 100 + (800 - form width) /
                // 2.
                Assert.Equal(100 + (800 - form.Width) / 2, form.Left);
            }
        }

        [Fact]
        public void NotifyShowsTheMessageOnTheLabelAndRemovesItsIconAfterTheTime()
        {
            var label = new Label();
            // The last argument, 100, is the time after which the tray icon is removed; the
            // message is also shown on the label.
            var notify = new Notify(SystemIcons.Information, "title", "通知", label, 100);
            Assert.Equal("通知", label.Text);
            // DelTimer becomes null once the removal has run, so the pump waits for that instead
            // of a fixed delay.
            Pump(() => Helper.Field<Timer>(notify, "DelTimer") == null);
            Assert.Null(Helper.Field<Timer>(notify, "DelTimer"));
        }

        [Fact]
        public void SelectAlignReturnsTheClickedAlignment()
        {
            var select = new SelectAlign();
            // Get shows a modal picker and returns only when the picker closes, so a timer started
            // beforehand clicks the MiddleRight button from inside that modal loop.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Stopping first makes sure the click happens only once, even if the picker stays
                // open longer than one interval.
                timer.Stop();
                var form = Helper.Field<Form>(select, "Form");
                form.Controls.OfType<RadioButton>().Single(r => (ContentAlignment)r.Tag == ContentAlignment.MiddleRight).PerformClick();
            };
            timer.Start();
            // TopLeft is the starting choice; the result comes from the clicked button.
            Assert.Equal(ContentAlignment.MiddleRight, select.Get(ContentAlignment.TopLeft, 10, 10));
            // ValToName and NameToVal map between alignments and their Japanese names, in both
            // directions.
            Assert.Equal("中段右寄", select.ValToName(ContentAlignment.MiddleRight));
            Assert.Equal(ContentAlignment.BottomCenter, select.NameToVal("下端中央"));
        }

        [Fact]
        public void DragDropPathAndImgTakeTheRightKindAndRefuseOthers()
        {
            // A real PNG and a text file give one file the image helper accepts and one it must
            // refuse.
            string dir = Helper.NewDir();
            string png = Path.Combine(dir, "a.png"), text = Path.Combine(dir, "a.txt");
            using (var bmp = new Bitmap(3, 2)) { bmp.Save(png, ImageFormat.Png); }
            File.WriteAllText(text, "not an image");

            var box = new TextBox();
            // With Directory, a lone file is refused on enter and on drop. A drop that includes a
            // folder is accepted, and the folder path lands in the box.
            ToolControl.SetDragDrop(box, DragDropType.Directory);
            Assert.True(box.AllowDrop);
            Assert.Equal(DragDropEffects.None, Drag(box, "OnDragEnter", text).Effect);
            Drag(box, "OnDragDrop", text);
            Assert.Equal("", box.Text);
            Assert.Equal(DragDropEffects.Copy, Drag(box, "OnDragEnter", text, dir).Effect);
            Drag(box, "OnDragDrop", text, dir);
            Assert.Equal(dir, box.Text);

            var picture = new PictureBox();
            string dropped = null;
            // Completed reports the dropped path. The 3 by 2 size checked below shows that the
            // file itself was loaded into the PictureBox.
            ToolControl.SetDragDropImg(picture).Completed += (s, e) => dropped = e.FilePath;
            Assert.Equal(DragDropEffects.None, Drag(picture, "OnDragEnter", text).Effect);
            Assert.Equal(DragDropEffects.Copy, Drag(picture, "OnDragEnter", png).Effect);
            Drag(picture, "OnDragDrop", png);
            Assert.Equal(png, dropped);
            Assert.Equal(new Size(3, 2), picture.Image.Size);
        }

        [Fact]
        public void ExClipBoardSetsAndGetsText()
        {
            // Uses the system clipboard, so the text written here is read back from it.
            Assert.True(ExClipBoard.SetText("クリップ", out _));
            Assert.True(ExClipBoard.ContainText(out _));
            Assert.Equal("クリップ", ExClipBoard.GetText(out _));
        }

        [Fact]
        public void MouseClickTellsASingleFromADoubleClick()
        {
            int single = 0, dbl = 0;
            // The first callback counts single clicks and the second counts double clicks.
            var click = new MouseClick(e => ++single, e => ++dbl);
            var args = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            // Two quick presses count as one double click straight away, with no single click.
            click.MouseDown(args);
            click.MouseDown(args);
            Assert.Equal((0, 1), (single, dbl));
            // A lone third press is reported as a single click only later, so the pump waits for
            // it.
            click.MouseDown(args);
            Pump(() => single > 0);
            Assert.Equal((1, 1), (single, dbl));
        }

        [Fact]
        public void ToolFormEnableDisablesTheFormSeesTheStopAndSetsTabsAndPosition()
        {
            using (var form = new Form { Width = 300, Height = 200 })
            {
                var right = new TextBox { Top = 10, Left = 100 };
                var left = new TextBox { Top = 12, Left = 10 };
                var stop = new Button { Top = 50, Left = 10 };
                form.Controls.AddRange(new Control[] { stop, right, left });
                // Tops of 10 and 12 are close enough to be ordered by Left, so left gets 0 and
                // right gets 1; the button further down gets 2.
                ToolForm.SetTabIndex(form);
                Assert.Equal(new[] { 0, 1, 2 }, new[] { left.TabIndex, right.TabIndex, stop.TabIndex });
                form.Show();

                // While the guard is alive, the form's controls are disabled except the stop
                // button, whose click IsClickBtnStop reports. Disposing the guard enables them
                // again.
                using (var enable = new ToolForm.Enable(form, stop, ""))
                {
                    Assert.False(left.Enabled);
                    Assert.True(stop.Enabled);
                    Assert.False(enable.IsClickBtnStop());
                    stop.PerformClick();
                    Assert.True(enable.IsClickBtnStop());
                }
                Assert.True(left.Enabled);
                Assert.True(stop.Enabled);

                var panel = new Panel { Top = 80 };
                var inner = new Button();
                // off starts disabled and is still disabled after a guard comes and goes, so the
                // guard restores the earlier states rather than enabling everything.
                var off = new TextBox { Top = 120, Enabled = false };
                panel.Controls.Add(inner);
                form.Controls.AddRange(new Control[] { panel, off });
                // The stop button here is nested inside a panel, and the guard still reports no
                // click until it is pressed.
                using (var enable = new ToolForm.Enable(form, inner, ""))
                {
                    Assert.False(enable.IsClickBtnStop());
                }
                Assert.False(off.Enabled);

                using (var child = new Form { Width = 100, Height = 50 })
                {
                    // The child is centred horizontally over the form and switched to a Manual
                    // start position, so the placement holds when it is shown.
                    ToolForm.SetFormPos(child, form);
                    Assert.Equal(form.Left + (form.Width - child.Width) / 2, child.Left);
                    Assert.Equal(FormStartPosition.Manual, child.StartPosition);
                }
            }
        }

        [Fact]
        public void DoubleStartupRefusesASecondGuardOfTheSameName()
        {
            // A unique name per run keeps this test clear of any other holder of a guard with the
            // same name.
            string name = "real-" + Guid.NewGuid();
            using (new DoubleStartup(name, ""))
            {
                // A second guard with the same name throws while the first is alive; once the
                // first is disposed, the name can be taken again.
                Assert.ThrowsAny<Exception>(() => new DoubleStartup(name, ""));
            }
            new DoubleStartup(name, "").Dispose();
        }
    }
}
