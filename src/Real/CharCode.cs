/*
 * Maps each CharCodeKind to a pairing of a text Encoding and a line-break string, and converts
 * between strings and byte arrays with that Encoding. The static Get factory builds a new subclass
 * instance on every call, or returns null for a kind it does not list. Each subclass fixes its
 * kind and its line break (CRLF or LF), and holds one Encoding in a readonly field created with
 * the instance. StrToBytes and BytesToStr in the base class work only through the abstract
 * Encoding, so they behave the same for every subclass.
 */
using System.Text;

namespace Real
{
    /// <summary>
    /// 文字コード
    /// </summary>
    public abstract class CharCode
    {
        /// <summary>
        /// 文字コードの種類
        /// </summary>
        public abstract CharCodeKind CharCodeKind { get; }
        /// <summary>
        /// 文字エンコード
        /// </summary>
        public abstract Encoding Encoding { get; }
        /// <summary>
        /// 改行コード
        /// </summary>
        public abstract string CrLf { get; }
        /// <summary>
        /// バイトの改行コード
        /// </summary>
        public byte[]? CrLfB { get { return StrToBytes(CrLf); } }
        /// <summary>
        /// 文字コードの種類に該当する文字コードを取得する
        /// </summary>
        /// <param name="pCharCodeKind">文字コードの種類</param>
        /// <returns>文字コード</returns>
        public static CharCode? Get(CharCodeKind pCharCodeKind)
        {
            // A new instance is created on every call. Any kind not listed here, including a value
            // outside the enum, yields null, so callers must handle null before using the result.
            return pCharCodeKind switch
            {
                CharCodeKind.ShiftJis_CrLf => new CharCodeShiftJisCrLf(),
                CharCodeKind.Utf8_CrLf => new CharCodeUtf8CrLf(),
                CharCodeKind.Utf8_Lf => new CharCodeUtf8Lf(),
                CharCodeKind.EucJp_Lf => new CharCodeEucJpLf(),
                CharCodeKind.UniCode_CrLf => new CharCodeUniCodeCrLf(),
                _ => null,
            };
        }
        /// <summary>
        /// 文字をバイト配列に変換する
        /// </summary>
        /// <param name="pStr">変換したい文字</param>
        /// <returns>バイト配列</returns>
        public byte[]? StrToBytes(string pStr)
        {
            // GetBytes does not add a byte order mark, so the result holds only the encoded
            // characters. CrLfB relies on this to give the raw line-break bytes, e.g. 0x0D 0x0A
            // for the CRLF kinds in Shift_JIS or UTF-8.
            return Encoding.GetBytes(pStr);
        }
        /// <summary>
        /// バイト配列を文字に変換する
        /// </summary>
        /// <param name="pBytes">バイト配列</param>
        /// <param name="pStart">次のバイト配列のポイント位置を開始とする</param>
        /// <param name="pCnt">変換したいバイト配列の個数</param>
        /// <returns>文字</returns>
        public string BytesToStr(byte[] pBytes, int pStart = 0, int pCnt = int.MaxValue)
        {
            // The count is clamped to the bytes left after pStart, so the default int.MaxValue
            // reads to the end: a 10-byte array with pStart 3 decodes 7 bytes. A pStart beyond the
            // array length makes the remaining count negative, and GetString throws.
            return Encoding.GetString(pBytes, pStart, pCnt < pBytes.Length - pStart ? pCnt : pBytes.Length - pStart);
        }
    }
    /// <summary>
    /// ShiftJISで改行がCRLFの文字コード
    /// </summary>
    public class CharCodeShiftJisCrLf : CharCode
    {
        /// <summary>
        /// 文字コードの種類
        /// </summary>
        public override CharCodeKind CharCodeKind { get { return CharCodeKind.ShiftJis_CrLf; } }
        /// <summary>
        /// 文字エンコード
        /// </summary>
        public override Encoding Encoding { get { return mEncoding; } }
        /// <summary>
        /// 改行コード
        /// </summary>
        public override string CrLf { get { return "\r\n"; } }
        /// <summary>
        /// GetEncoding throws when the runtime has no encoding registered under this name. This
        /// field is set when the instance is constructed, so in that case Get throws for this kind.
        /// </summary>
        private readonly Encoding mEncoding = Encoding.GetEncoding("shift_jis");
    }
    /// <summary>
    /// UTF-8で改行がCRLFの文字コード
    /// </summary>
    public class CharCodeUtf8CrLf : CharCode
    {
        /// <summary>
        /// 文字コードの種類
        /// </summary>
        public override CharCodeKind CharCodeKind { get { return CharCodeKind.Utf8_CrLf; } }
        /// <summary>
        /// 文字エンコード
        /// </summary>
        public override Encoding Encoding { get { return mEncoding; } }
        /// <summary>
        /// 改行コード
        /// </summary>
        public override string CrLf { get { return "\r\n"; } }
        /// <summary>
        /// Passing false makes the encoding's preamble empty, so writers that emit preambles
        /// produce no UTF-8 byte order mark with this Encoding.
        /// </summary>
        private readonly Encoding mEncoding = new UTF8Encoding(false);
    }
    /// <summary>
    /// UTF-8で改行がLFの文字コード
    /// </summary>
    public class CharCodeUtf8Lf : CharCode
    {
        /// <summary>
        /// 文字コードの種類
        /// </summary>
        public override CharCodeKind CharCodeKind { get { return CharCodeKind.Utf8_Lf; } }
        /// <summary>
        /// 文字エンコード
        /// </summary>
        public override Encoding Encoding { get { return mEncoding; } }
        /// <summary>
        /// 改行コード
        /// </summary>
        public override string CrLf { get { return "\n"; } }
        /// <summary>
        /// Same BOM-less UTF-8 as the CRLF variant; only the line break differs.
        /// </summary>
        private readonly Encoding mEncoding = new UTF8Encoding(false);
    }
    /// <summary>
    /// euc-jpで改行がLFの文字コード
    /// </summary>
    public class CharCodeEucJpLf : CharCode
    {
        /// <summary>
        /// 文字コードの種類
        /// </summary>
        public override CharCodeKind CharCodeKind { get { return CharCodeKind.EucJp_Lf; } }
        /// <summary>
        /// 文字エンコード
        /// </summary>
        public override Encoding Encoding { get { return mEncoding; } }
        /// <summary>
        /// 改行コード
        /// </summary>
        public override string CrLf { get { return "\n"; } }
        /// <summary>
        /// Like the Shift_JIS field, this lookup throws at construction if the runtime cannot
        /// supply the named encoding.
        /// </summary>
        private readonly Encoding mEncoding = Encoding.GetEncoding("euc-jp");
    }
    /// <summary>
    /// UniCodeで改行がCRLFの文字コード
    /// </summary>
    public class CharCodeUniCodeCrLf : CharCode
    {
        /// <summary>
        /// 文字コードの種類
        /// </summary>
        public override CharCodeKind CharCodeKind { get { return CharCodeKind.UniCode_CrLf; } }
        /// <summary>
        /// 文字エンコード
        /// </summary>
        public override Encoding Encoding { get { return mEncoding; } }
        /// <summary>
        /// 改行コード
        /// </summary>
        public override string CrLf { get { return "\r\n"; } }
        /// <summary>
        /// The parameterless UnicodeEncoding is little-endian UTF-16 with a byte order mark as its
        /// preamble, so each character takes at least two bytes.
        /// </summary>
        private readonly Encoding mEncoding = new UnicodeEncoding();
    }
}
