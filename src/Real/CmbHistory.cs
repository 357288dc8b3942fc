/*
 * A ComboBox that keeps a most-recent-first list of strings and stores it in the file named by
 * FileName, one line per item. Add puts a value at the top, drops duplicates and caps the count;
 * selecting an item moves it to the top; the Delete key removes the selected entry. When AutoSave
 * is on, each of these changes rewrites the whole file through Save. Load replaces the items with
 * the file's lines, so it has to run before the first edit or the earlier history is overwritten.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Real
{
    /// <summary>
    /// 履歴コンボボックス
    /// </summary>
    public class CmbHistory : ComboBox
    {
        [Description("履歴ファイル名")]
        public string FileName { get; set; } = "CmbHistory.dat";
        [Description("履歴数")]
        public int HistoryCnt { get; set; } = 10;
        [Description("自動セーブ")]
        public bool AutoSave { get; set; } = true;
        [Description("リスト項目がDeleteキーで削除できるかどうか")]
        public bool AbleDelete { get; set; } = true;
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Moves every item whose text differs from the control's Text to the end, keeping
            // their order, so the matching item rises to index 0: with items a, b, c and Text b,
            // the list becomes b, a, c.
            var lst = new List<string>();
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].ToString() != this.Text)
                {
                    lst.Add(Items[i].ToString());
                    Items.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the loop on the item that slid into the
                    // freed index.
                    i--;
                }
            }
            foreach (var item in lst)
            {
                Items.Add(item);
            }
            if (AutoSave)
            {
                Save(out _);
            }
            base.OnSelectedIndexChanged(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Arrow keys are marked handled and the base handler is skipped, so they neither move
            // the selection nor reach KeyDown subscribers.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                e.Handled = true;
                return;
            }
            if (e.KeyData == Keys.Delete)
            {
                // With deletion disabled the key returns early, so neither the base handler nor
                // the extra TextChanged below runs.
                if (!AbleDelete)
                {
                    return;
                }
                if (SelectedItem == null)
                {
                    return;
                }
                // Closes the drop-down before the last remaining item is removed.
                if (Items.Count == 1)
                {
                    DroppedDown = false;
                }
                Items.Remove(SelectedItem);
                if (AutoSave)
                {
                    Save(out _);
                }
            }
            base.OnKeyDown(e);
            // Raises TextChanged for every key that gets this far, even when the text did not
            // change.
            base.OnTextChanged(new EventArgs());
        }
        /// <summary>
        /// 履歴に文字列を追加
        /// </summary>
        /// <param name="pValue">文字列</param>
        /// <param name="pEx">出力した例外</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool Add(string pValue, out Exception? pEx)
        {
            pEx = null;
            // Re-adding the value already at the top returns at once, without saving or changing
            // the selection.
            if (Items.Count > 0 && Items[0].ToString() == pValue)
            {
                return true;
            }
            var lst = new List<string>();
            foreach (var item in this.Items)
            {
                // Keeps at most HistoryCnt - 1 older entries and skips any equal to the new value,
                // so the list with the new value stays within HistoryCnt: with HistoryCnt 10 and
                // 12 stored items, the first 9 non-duplicates are kept.
                if (lst.Count < HistoryCnt - 1 && item.ToString() != pValue)
                {
                    lst.Add(item.ToString());
                }
            }
            while (lst.Count > HistoryCnt)
            {
                lst.RemoveAt(lst.Count - 1);
            }
            Items.Clear();
            Items.Add(pValue);
            foreach (var item in lst)
            {
                Items.Add(item);
            }
            // If saving fails, the items have already been replaced in memory; only the selection
            // of index 0 is skipped.
            if ((AutoSave) && (!Save(out pEx)))
            {
                return false;
            }
            this.SelectedIndex = 0;
            return true;
        }
        /// <summary>
        /// 拡張子が「.dat」のファイルを履歴としてロードする
        /// </summary>
        /// <param name="pEx">出力した例外</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool Load(out Exception? pEx)
        {
            pEx = null;
            // Items are cleared before the file is opened, so a missing or unreadable file leaves
            // the list empty, or holding the lines read before the error.
            Items.Clear();
            try
            {
                using (var fi = new System.IO.StreamReader(FileName))
                {
                    while (true)
                    {
                        var value = fi.ReadLine();
                        if (value == null)
                        {
                            break;
                        }
                        Items.Add(value);
                    }
                }
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;
        }
        /// <summary>
        /// 拡張子が「.dat」のファイルに履歴をセーブする
        /// </summary>
        /// <param name="pEx">出力した例外</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool Save(out Exception? pEx)
        {
            pEx = null;
            try
            {
                // A StreamWriter given only a path overwrites the file and writes UTF-8 without a
                // byte order mark; Load's StreamReader reads it back line by line.
                using (var fo = new System.IO.StreamWriter(FileName))
                {
                    foreach (var item in Items)
                    {
                        fo.WriteLine(item);
                    }
                }
            }
            catch (Exception ex)
            {
                pEx = ex;
                return false;
            }
            return true;
        }
    }
}
