/*
 * Declares shared enumerations with no behavior of their own: a text encoding paired with a
 * line-ending style, which dropped paths are accepted, log output levels, and how CSV data is
 * handled around double quotes. Only the log levels carry explicit integer values.
 */
using System.IO;
using System.Windows.Forms;
using IWshRuntimeLibrary;                           //参照設定に追加した[Windows Script Host Object Model:Microsoft社]を利用

namespace Real
{
    /// <summary>エンコードと改行コードの種類</summary>
    public enum CharCodeKind
    {
        /// <summary>
        /// Each member fixes both an encoding and a line ending, so Shift JIS has only a CRLF form
        /// and EUC-JP only an LF form.
        /// </summary>
        ShiftJis_CrLf,
        Utf8_CrLf,
        Utf8_Lf,
        EucJp_Lf,
        UniCode_CrLf,
    }

    /// <summary>ファイルのドロップ可能の種類</summary>
    public enum DragDropType
    {
        /// <summary>ファイルもディレクトリもドロップ可能</summary>
        All,
        /// <summary>ファイルのみドロップ可能</summary>
        File,
        /// <summary>ディレクトリのみドロップ可能</summary>
        Directory,
    }

    /// <summary>ログ出力→出力レベルに応じた表現</summary>
    public enum LoggerLv
    {
        /// <summary>
        /// Values rise from 0 for errors to 4 for debug output, so a larger number means more
        /// detailed logging.
        /// </summary>
        Error = 0,              //　5:エラー情報：必ず出力
        Warn = 1,               //　4:ワーニング情報
        InfoEve = 2,              //　3:重要な操作の明細
        InfoFnc = 3,              //　2:関数の呼び出しログ
        Debug = 4,              //　1:デバッグ情報（日頃は出さ無い）
    }

    /// <summary>  CSVファイルの形式（CSVフォーマットタイプ）。</summary>
    /// <remarks>ごちゃごちゃ含まれるCSVの形式</remarks>
    public enum CsvFileFormat
    {
        /// <summary>通常で入れるデータ。<para>ダブルクォート機能はないものとみなす。</para></summary>
        Normal,
        /// <summary>ダブルクォートが無い行に（偶数以外の）ダブルクォートを含む（＝タブーに違反する）文字列が含まれていると、エラーメッセージのリストに該当行の情報を格納します。</summary>
        DQOffTabooErr,
        /// <summary>ダブルクォートが無い行に（偶数以外の）ダブルクォートを含む（＝タブーに違反する）文字列が含まれていると、そのタブー文字はスペースに置換えます。</summary>
        DQOffTabooRep,
        /// <summary>ダブルクォートが有る行に（偶数以外の）ダブルクォートを含む（＝タブーに違反する）文字列が含まれていると、そのタブー文字はスペースに置換えます。</summary>
        DQOnTabooRep,
        /// <summary>ダブルクォートが有る行に（偶数以外の）ダブルクォートを含む（＝タブーに違反する）文字列が含まれていると、ダブル（２つ）にし偶数「""」とする。</summary>
        DQOnTabooDbl,
        /// <summary>ダブルクォートの有る項目も無い項目も読込みます。<para>保存時は区切り文字・改行・ダブルクォートを含む項目だけをダブルクォートで囲みます。</para></summary>
        DoubleQuotation,
    }

}
