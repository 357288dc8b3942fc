using System;
using System.Text;

namespace Real{
	/// <summary>
	/// 文字コードの親クラス
	/// </summary>
	public abstract class CharCode {
		/// <summary>
		/// 文字コード種別を取得
		/// </summary>
		public abstract CharCodeKind CharCodeKind { get; }
		/// <summary>
		/// 文字コード設定に使用するEncoding
		/// </summary>
		public abstract Encoding Encoding { get; }
		/// <summary>
		/// 改行コードを取得
		/// </summary>
		public abstract string CrLf { get; }
		/// <summary>
		/// 改行コードを取得
		/// </summary>
		public byte[] CrLfB { get => StrToBytes(CrLf);}

		/// <summary>
		/// 文字コードインスタンスを取得
		/// </summary>
		/// <param name="pCharCodeKind">取得したいインスタンスの文字コード種別</param>
		/// <returns>文字コードインスタンス</returns>
		public static CharCode Get(CharCodeKind pCharCodeKind) {
			// Each call builds a new instance.
			switch (pCharCodeKind) {
				case CharCodeKind.ShiftJis_CrLf:
					return new CharCodeShiftJisCrLf();
				case CharCodeKind.Utf8_CrLf:
					return new CharCodeUtf8CrLf();
				case CharCodeKind.Utf8_Lf:
					return new CharCodeUtf8Lf();
				case CharCodeKind.EucJp_Lf:
					return new CharCodeEucJpLf();
				case CharCodeKind.UniCode_CrLf:
					return new CharCodeUniCodeCrLf();
			}
			// Kinds not listed return null.
			return null;
		}

		/// <summary>
		/// 文字列から文字コードを使ってバイト配列を作成する。
		/// </summary>
		/// <param name="pStr">バイト配列化対象文字列</param>
		/// <returns>Encoding.GetBytesメソッド結果</returns>
		public byte[] StrToBytes(string pStr) => Encoding.GetBytes(pStr);

		/// <summary>
		/// バイトから文字コードを使って文字列を作成する。
		/// </summary>
		/// <param name="pBytes">文字列化対象バイナリ</param>
		/// <param name="pStart">開始index</param>
		/// <param name="pCnt">個数</param>
		/// <returns>Encoding.GetStringメソッド結果</returns>
		public string BytesToStr(byte[] pBytes, int pStart = 0, int pCnt = Int32.MaxValue) => Encoding.GetString(pBytes, pStart, pCnt < pBytes.Length - pStart ? pCnt : pBytes.Length - pStart);
	}

	/// <summary>
	/// Shift-JIS、改行コードCrLf
	/// </summary>
	public class CharCodeShiftJisCrLf : CharCode {
		/// <summary>
		/// 文字コード種別を取得
		/// </summary>
		public override CharCodeKind CharCodeKind => CharCodeKind.ShiftJis_CrLf;
		/// <summary>
		/// 文字コード設定に使用するEncoding
		/// </summary>
		public override Encoding Encoding => mEncoding;
		/// <summary>
		/// 改行コードを取得
		/// </summary>
		public override string CrLf => "\r\n";

		/// <summary>
		/// Looked up by name, so it fails if the platform has no code page for that name.
		/// </summary>
		private readonly Encoding mEncoding = Encoding.GetEncoding("shift_jis");
	}

	/// <summary>
	/// Utf-8、改行コードCrLf
	/// </summary>
	public class CharCodeUtf8CrLf : CharCode {
		/// <summary>
		/// 文字コード種別を取得
		/// </summary>
		public override CharCodeKind CharCodeKind => CharCodeKind.Utf8_CrLf;
		/// <summary>
		/// 文字コード設定に使用するEncoding
		/// </summary>
		public override Encoding Encoding => mEncoding;
		/// <summary>
		/// 改行コードを取得
		/// </summary>
		public override string CrLf => "\r\n";

		/// <summary>
		/// False gives an empty GetPreamble. StrToBytes uses GetBytes, which never adds a byte
		/// order mark either way.
		/// </summary>
		private readonly Encoding mEncoding = new UTF8Encoding(false);
	}

	/// <summary>
	/// Utf-8、改行コードLf
	/// </summary>
	public class CharCodeUtf8Lf : CharCode {
		/// <summary>
		/// 文字コード種別を取得
		/// </summary>
		public override CharCodeKind CharCodeKind => CharCodeKind.Utf8_Lf;
		/// <summary>
		/// 文字コード設定に使用するEncoding
		/// </summary>
		public override Encoding Encoding => mEncoding;
		/// <summary>
		/// 改行コードを取得
		/// </summary>
		public override string CrLf => "\n";

		/// <summary>
		/// Same encoding as Utf8_CrLf; only the line ending differs.
		/// </summary>
		private readonly Encoding mEncoding = new UTF8Encoding(false);
	}

	/// <summary>
	/// EUC-JP、改行コードLf
	/// </summary>
	public class CharCodeEucJpLf : CharCode {
		/// <summary>
		/// 文字コード種別を取得
		/// </summary>
		public override CharCodeKind CharCodeKind => CharCodeKind.EucJp_Lf;
		/// <summary>
		/// 文字コード設定に使用するEncoding
		/// </summary>
		public override Encoding Encoding => mEncoding;
		/// <summary>
		/// 改行コードを取得
		/// </summary>
		public override string CrLf => "\n";

		/// <summary>
		/// Looked up by name, like shift_jis.
		/// </summary>
		private readonly Encoding mEncoding = Encoding.GetEncoding("euc-jp");
	}

	/// <summary>
	/// UniCode(UTF-16)、改行コードCrLf
	/// </summary>
	public class CharCodeUniCodeCrLf : CharCode {
		/// <summary>
		/// 文字コード種別を取得
		/// </summary>
		public override CharCodeKind CharCodeKind => CharCodeKind.UniCode_CrLf;
		/// <summary>
		/// 文字コード設定に使用するEncoding
		/// </summary>
		public override Encoding Encoding => mEncoding;
		/// <summary>
		/// 改行コードを取得
		/// </summary>
		public override string CrLf => "\r\n";

		/// <summary>
		/// Little-endian UTF-16, so every char is two bytes. "\r\n" becomes 0D 00 0A 00, and line
		/// ends are matched as four bytes.
		/// </summary>
		private readonly Encoding mEncoding = new UnicodeEncoding();
	}
}
