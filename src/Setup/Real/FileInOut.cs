using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Real{
	/// <summary>
	/// ファイル入出力を行うクラス
	/// </summary>
	public class FileInOut : IDisposable{
		/// <summary>
		/// 改行コードの文字コードを取得
		/// </summary>
		public readonly CharCode CharCode;

		/// <summary>
		/// Compared with single raw bytes, not decoded characters.
		/// </summary>
		private const char DoubleQuotationChar = '\"';

		/// <summary>
		/// for Real.FileInOut.ReadLine
		/// </summary>
		public class Result{
			/// <summary>
			/// Negative so they never clash with 0, which means success.
			/// </summary>
			public const int Exception = -1;
			public const int Eof = -2;
			public const int NoneCrLf = -3;
		}

		private const string ErrMsgCrLf = "ファイル末尾に改行コードがありません。";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="pPath">ファイルパス</param>
		/// <param name="pCharCodeKind">文字コード種別</param>
		public FileInOut(string pPath, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf) {
			Path = pPath;
			CharCode = Real.CharCode.Get(pCharCodeKind);
		}
		/// <summary>
		/// Path stays null here. Close, which Dispose calls, also closes this passed-in stream;
		/// the finalizer leaves it open.
		/// </summary>
		public FileInOut(Stream pStream, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf) {
			Stream = pStream;
			CharCode = Real.CharCode.Get(pCharCodeKind);
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~FileInOut() { if (Path != null) { Dispose(); } }

		/// <summary>
		/// インスタンスが使用しているリソースをすべて放棄する。
		/// </summary>
		public void Dispose() => Close();

		/// <summary>
		/// 1バイト取得
		/// </summary>
		/// <param name="pResult">取得バイト</param>
		/// <param name="pEx">エラー時の例外</param>
		/// <returns>0:成功</returns>
		public int ReadByte(out byte pResult, out Exception pEx) {
			pResult = 0;
			pEx = null;
			try{
				if(Stream == null) {
					// Opened on first read and kept open, so each call continues from the last
					// position until Close.
					Stream = new FileStream(Path, FileMode.Open, FileAccess.Read);
				}
				var bInt = Stream.ReadByte();
				if (bInt < 0) { return Result.Eof; }
				pResult = (byte)bInt;
			} catch(Exception ex){
				pEx = ex;
				return Result.Exception;
			}
			return 0;
		}

		/// <summary>
		/// 1行読込
		/// </summary>
		/// <param name="pResult">取得した行</param>
		/// <param name="pEx">エラー時の例外</param>
		/// <param name="pDoubleQuotation">ダブルクオーテーションでの囲み有り</param>
		/// <param name="pNoneCrLf">ファイル終了時の改行コード無し</param>
		/// <returns>0:成功</returns>
		public int ReadLine(out string pResult, out Exception pEx, bool pDoubleQuotation = false, bool pNoneCrLf = false) {
			pResult = "";

			// The line is split on raw bytes first and decoded afterwards, so the line ending is
			// matched in the chosen encoding.
			var ret = ReadLine(out byte[] vByte, out pEx, pDoubleQuotation, pNoneCrLf);
			if(ret != 0) { return ret; }

			pResult = CharCode.BytesToStr(vByte);
			return 0;
		}

		/// <summary>
		/// 1行読込
		/// </summary>
		/// <param name="pResult">取得した行</param>
		/// <param name="pEx">エラー時の例外</param>
		/// <param name="pDoubleQuotation">ダブルクオーテーションでの囲み有り</param>
		/// <param name="pNoneCrLf">ファイル終了時の改行コード無し</param>
		/// <returns>0:成功</returns>
		public int ReadLine(out byte[] pResult, out Exception pEx, bool pDoubleQuotation = false, bool pNoneCrLf = false) {
			pResult = null;
			var vLine = new List<byte>();
			bool vDoubleQuotation = false, vCrLf = false;
			while(true) {
				// 1バイト読込
				var ret = ReadByte(out byte vByte, out pEx);
				if (ret == Result.Eof) {
					// End of file with nothing pending is a normal end. Pending bytes without a
					// line ending are returned only when pNoneCrLf is set; otherwise they are
					// dropped and NoneCrLf is reported.
					if(vLine.Count == 0) { return Result.Eof; }
					if(pNoneCrLf) { break; }
					pEx = new Exception(ErrMsgCrLf);
					return Result.NoneCrLf;
				}
				if (ret != 0) { return ret; }

				// ダブルクオーテーション有りの場合
				if(pDoubleQuotation && vByte == DoubleQuotationChar) {
					// Inside quotes a line ending does not end the line, so a quoted value can
					// span lines. The quote byte is kept in the result.
					vDoubleQuotation = !vDoubleQuotation;
				}
				// 行結果配列に格納
				vLine.Add(vByte);
				// ダブルクオーテーション対象外
				if (!pDoubleQuotation || !vDoubleQuotation) {
					// EOLなら終了
					if(EndIsCrLf(vLine)) {
						vCrLf = true;
						break;
					}
				}
			}
			// 最後がCrLfの場合、終端を切り捨てる。
			if (vCrLf) {
				// Example: Shift-JIS "a=1\r\n" is 5 bytes; removing the last 2 leaves "a=1".
				vLine.RemoveRange(vLine.Count - CharCode.CrLfB.Length, CharCode.CrLfB.Length);
			}
			pResult = vLine.ToArray();
			return 0;
		}

		/// <summary>
		/// 1行書込
		/// </summary>
		/// <param name="pAppend">追記</param>
		/// <param name="pLine">対象行</param>
		/// <param name="pEx">エラー時の例外</param>
		/// <returns>0:成功</returns>
		public int WriteLine(bool pAppend, string pLine, out Exception pEx) => WriteLine(pAppend, CharCode.StrToBytes(pLine), out pEx);

		/// <summary>
		/// 1行書込
		/// </summary>
		/// <param name="pAppend">追記</param>
		/// <param name="pData">対象行</param>
		/// <param name="pEx">エラー時の例外</param>
		/// <returns>0:成功</returns>
		public int WriteLine(bool pAppend, byte[] pData, out Exception pEx) => Write(pAppend, pData, true, out pEx);

		/// <summary>
		/// 書込
		/// </summary>
		/// <param name="pAppend">追記</param>
		/// <param name="pLine">対象文字列</param>
		/// <param name="pCrLf">最後に改行を入れる</param>
		/// <param name="pEx">エラー時の例外</param>
		/// <returns>0:成功</returns>
		public int Write(bool pAppend, string pLine, bool pCrLf, out Exception pEx) => Write(pAppend, CharCode.StrToBytes(pLine), pCrLf, out pEx);

		/// <summary>
		/// 書込
		/// </summary>
		/// <param name="pAppend">追記</param>
		/// <param name="pData">対象バイナリ</param>
		/// <param name="pCrLf">最後に改行を入れる</param>
		/// <param name="pEx">エラー時の例外</param>
		/// <returns>0:成功</returns>
		public int Write(bool pAppend, byte[] pData, bool pCrLf, out Exception pEx) {
			pEx = null;

			try {
				// A non-append write on a path closes any open stream, and FileMode.Create
				// truncates the file. Append writes, and writes to a caller's stream, reuse the
				// stream that is already open.
				if (!pAppend && Path != null) { Close(); }
				if (Stream == null) {
					Stream = new FileStream(Path, pAppend ? FileMode.Append : FileMode.Create, FileAccess.Write);
				}
				if (pData != null) {
					Stream.Write(pData, 0, pData.Length);
				}
				if (pCrLf) {
					// The line ending is written in the encoding's own bytes.
					Stream.Write(CharCode.CrLfB, 0, CharCode.CrLfB.Length);
				}
			} catch(Exception ex) {
				pEx = ex;
				return Result.Exception;
			}
			return 0;
		}

		/// <summary>
		/// ファイルサイズ取得
		/// </summary>
		/// <param name="pEx">エラー時の例外</param>
		/// <returns>0以上:ファイルサイズ、-1:エラー</returns>
		public long GetFileSize(out Exception pEx) {
			pEx = null;
			try {
				// For a stream-based instance Path is null, so this returns -1.
				return new FileInfo(Path).Length;
			} catch (Exception ex) {
				pEx = ex;
			}

			return -1;
		}

		#region Private部

		#region メンバ変数

		private readonly string Path;
		private Stream Stream;

		#endregion

		#region メンバメソッド

		/// <summary>
		/// ファイルストリームを閉じる
		/// </summary>
		private void Close() {
			if (Stream != null) {
				Stream.Close();
				Stream = null;
			}
		}

		/// <summary>
		/// 改行コードで終わっているかどうか
		/// </summary>
		/// <param name="pBytes">バイナリ</param>
		/// <returns>true:改行コードで終わっている</returns>
		private bool EndIsCrLf(List<byte> pBytes) {
			var vCrLfB = CharCode.CrLfB;

			// Too short to hold a line ending. With Utf8_Lf one byte is enough; with UniCode_CrLf
			// four are needed.
			if (pBytes.Count < vCrLfB.Length) { return false; }

			for (int i = 0; i < vCrLfB.Length; i++) {
				if (vCrLfB[i] != pBytes[pBytes.Count - vCrLfB.Length + i]) { return false; }
			}

			return true;
		}
		#endregion

		#endregion
	}
}
