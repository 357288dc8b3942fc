using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace Real{
	/// <summary>
	/// INIファイルクラス
	/// </summary>
	public class IniFile{
		/// <summary>
		/// The file is parsed once into a tree of Line nodes. Get and Set work on that tree and
		/// load the file on first use.
		/// </summary>
		readonly string Path;
		readonly CharCodeKind CharCodeKind;
		readonly Line InData;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="pPath">INIファイルパス</param>
		/// <param name="pCharCodeKind">文字コード種別</param>
		public IniFile(string pPath, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf) {
			Path = pPath;
			CharCodeKind = pCharCodeKind;
			// The root node holds the sections, plus any lines that come before the first section.
			InData = new Line(Path, CharCodeKind);
		}

		/// <summary>
		/// INIファイルを読込む
		/// </summary>
		/// <param name="pEx">失敗した場合の例外</param>
		/// <returns>ファイル終端にたどり着いた場合true</returns>
		public bool LoadIn(out Exception pEx) => InData.Load(out pEx);

		/// <summary>
		/// INIファイルをファイルから取得する。
		/// </summary>
		/// <param name="pSection">[セクション名]部にある文字列</param>
		/// <param name="pKey">セクション配下にある対象キー</param>
		/// <param name="pDefault">対象情報が無い場合の戻り値</param>
		/// <returns>キーが無い場合、Default値。</returns>
		public string Get(string pSection, string pKey, string pDefault = "") {
			var value = InData.GetValue(pSection, pKey);
			// An empty value cannot be told apart from a missing key; both return pDefault.
			return value == "" ? pDefault : value;
		}

		/// <summary>
		/// INIファイルをファイルから取得する。
		/// </summary>
		/// <typeparam name="T">取得後に変換したい型</typeparam>
		/// <param name="pSection">[セクション名]部にある文字列</param>
		/// <param name="pKey">セクション配下にある対象キー</param>
		/// <param name="pDefault">対象情報が無い場合の戻り値</param>
		/// <returns>キーが無い場合、Default値。</returns>
		public T Get<T>(string pSection, string pKey, T pDefault = default(T)) {
			var value = Get(pSection, pKey);
			var tc = TypeDescriptor.GetConverter(typeof(T));
			try {
				// A missing key arrives here as "" and returns pDefault. Any conversion failure
				// does the same.
				if (value == "") { return pDefault; }
				return (T)tc.ConvertFromString(value);
			} catch {
				return pDefault;
			}
		}

		/// <summary>
		/// INIファイルをファイルを更新
		/// </summary>
		/// <param name="pSection">[セクション名]部にある文字列</param>
		/// <param name="pKey">セクション配下にある対象キー</param>
		/// <param name="pValue">設定値</param>
		/// <param name="pEx">失敗した場合の例外</param>
		/// <returns>0:成功</returns>
		public int Set(string pSection, string pKey, string pValue, out Exception pEx) {
			// Every Set rewrites the whole file from the tree. The lookup inside SetValue loads
			// the file first if needed, so existing content is kept.
			InData.SetValue(pSection, pKey, pValue);
			return InData.Save(out pEx);
		}

		/// <summary>
		/// INIファイルをファイルを更新
		/// </summary>
		/// <param name="pSection">[セクション名]部にある文字列</param>
		/// <param name="pKey">セクション配下にある対象キー</param>
		/// <param name="pValue">設定値</param>
		/// <param name="pEx">失敗した場合の例外</param>
		/// <typeparam name="T">設定する型</typeparam>
		/// <returns>0:成功</returns>
		public int Set<T>(string pSection, string pKey, T pValue, out Exception pEx) => Set(pSection, pKey, pValue.ToString(), out pEx);

		/// <summary>
		/// INIの内容をすべて取得
		/// </summary>
		/// <returns>セクション、キー、値の順のリスト</returns>
		public List<Tuple<string, string, string>> GetAll() => InData.GetAll();

		#region クラス

		/// <summary>
		/// One node type serves for the root, sections, key/value lines and other lines; at most
		/// one of Section, Key or LineRaw is set. Sections are children of the root, and a
		/// section's lines are its children.
		/// </summary>
		class Line {
			#region パラメータ
			private readonly string Path;
			private readonly CharCodeKind CharCodeKind;
			private bool LoadFlg;
			#endregion

			#region 内部処理情報
			class CharKind{
				public const char SectionStart = '[';
				public const char SectionEnd = ']';
				public readonly static char[] Comments = new char[] { '#', ';' };
				public const char Equal = '=';
				public readonly static char[] Spaces = new char[] { ' ', '\t' };
				public const char DblQrt = '\"';
			}

			string Section = "";
			string Key = "";
			string Value = "";

			string Comment = "";

			string LineRaw = "";

			readonly List<Line> Lines = new List<Line>();
			#endregion

			#region コンストラクタ
			public Line(string pPath, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf) {
				Path = pPath;
				CharCodeKind = pCharCodeKind;
			}
			#endregion

			/// <summary>
			/// ファイル読込。現在情報は破棄される。
			/// </summary>
			/// <param name="pEx">失敗時に例外情報</param>
			/// <returns>ファイルの終端にたどり着いたらTrue</returns>
			public bool Load(out Exception pEx){
				// The flag is set before reading. A failed read of an existing file clears it, so
				// the next lookup loads again instead of working on a partial tree.
				LoadFlg = true;
				Lines.Clear();
				// Lines before the first section attach to the root. On save they are written
				// before any section.
				Line vSection = this;

				using (var fio = new FileInOut(Path, CharCodeKind))
				{
					while (true)
					{
						// 行読込
						var ret = fio.ReadLine(out string vLine, out pEx, false, true);
						if(ret == FileInOut.Result.Eof) {
							// A last line without a line ending is read as a line too.
							return true;
						}
						if (ret != 0) {
							LoadFlg = !File.Exists(Path);
							return false;
						}

						// The section test runs first. Lines that are neither a section nor a
						// key/value line are kept verbatim.
						if (IsSection(vLine, out string vSec, out string vCmt))
						{
							vSection = AddSection(vSec, vCmt);
						}else if (IsKeyValue(vLine, out string vKey, out string vVal, out vCmt))
						{
							AddKeyValue(vSection, vKey, vVal, vCmt);
						}
						else AddOther(vSection, vLine);
					}
				}
			}

			/// <summary>
			/// ファイル出力。元ファイルからは破壊される可能性あり。
			/// </summary>
			/// <param name="pEx">失敗時に例外情報</param>
			/// <returns>0:成功</returns>
			public int Save(out Exception pEx) {
				pEx = null;

				using (var fio = new FileInOut(Path, CharCodeKind))
				{
					// The first write truncates the file; every later line is appended through the
					// same stream.
					bool vAppend = false;
					foreach (var tLine in Lines) {
						var ret = Save(fio, tLine, ref vAppend, out pEx);
						if (ret != 0) { return ret; }
					}
				}

				return 0;
			}

			/// <summary>
			/// ファイル出力。元ファイルからは破壊される可能性あり。
			/// </summary>
			/// <param name="pFileInOut">ファイル入出力クラスインスタンス</param>
			/// <param name="pLine">解析行クラスインスタンス</param>
			/// <param name="pAppend">追記するかどうか</param>
			/// <param name="pEx">失敗時に例外情報</param>
			/// <returns>0:成功</returns>
			private int Save(FileInOut pFileInOut, Line pLine, ref bool pAppend, out Exception pEx) {
				string vC;
				if (pLine.Section != "") {
					vC = $"{CharKind.SectionStart}{pLine.Section}{CharKind.SectionEnd}{pLine.Comment}";
				} else if (pLine.Key != ""){
					var sVal = pLine.Value;
					// Quotes are added only when the value holds a space, tab, '#' or ';'. A value
					// that was quoted but has none of them is written back without quotes.
					if (pLine.Value.IndexOfAny(CharKind.Spaces) >= 0 || pLine.Value.IndexOfAny(CharKind.Comments) >= 0) {
						sVal = $"{CharKind.DblQrt}{sVal}{CharKind.DblQrt}";
					}
					vC = $"{pLine.Key}{CharKind.Equal}{sVal}{pLine.Comment}";
				} else {
					// Blank lines, comment lines and unparsed lines are written back exactly as
					// read.
					vC = pLine.LineRaw;
				}

				var ret = pFileInOut.WriteLine(pAppend, vC, out pEx);
				if(ret != 0) { return ret; }
				pAppend = true;

				foreach(var tLine in pLine.Lines) {
					ret = Save(pFileInOut, tLine, ref pAppend, out pEx);
					if (ret != 0) { return ret; }
				}
				return 0;
			}
			

			/// <summary>
			/// INIファイルをファイルから取得する。
			/// </summary>
			/// <param name="pSection">[セクション名]部にある文字列</param>
			/// <param name="pKey">セクション配下にある対象キー</param>
			/// <returns>設定値が無い場合は""。</returns>
			public string GetValue(string pSection, string pKey) {
				// Matching is exact and case-sensitive. Only the first section with that name, and
				// the first such key inside it, are used.
				var vSection = SrhSection(pSection);
				if (vSection == null) return "";
				foreach (var tLine in vSection.Lines) {
					if (tLine.Key == "") { continue; }
					if (tLine.Key != pKey) { continue; }
					return tLine.Value;
				}
				return "";
			}

			/// <summary>
			/// INIファイルのメモリを更新
			/// </summary>
			/// <param name="pSection">[セクション名]部にある文字列</param>
			/// <param name="pKey">セクション配下にある対象キー</param>
			/// <param name="pValue">設定値</param>
			public void SetValue(string pSection, string pKey, string pValue) {
				Line vLine = SrhKey(pSection, pKey);
				if (vLine != null) {
					// Only the value changes; the trailing text and comment of the line are kept.
					vLine.Value = pValue;
					return;
				}

				var vSection = SrhSection(pSection);
				if (vSection != null) {
					// A new key is added after everything already in the section, including blank
					// and comment lines.
					AddKeyValue(vSection, pKey, pValue, "");
					return;
				}

				// A new section is added at the end of the file.
				vSection = AddSection(pSection, "");
				AddKeyValue(vSection, pKey, pValue,"");
			}

			/// <summary>
			/// 全体を取得
			/// </summary>
			/// <returns>セクション、キー、値の順のリスト</returns>
			public List<Tuple<string, string, string>> GetAll() {
				var vRtn = new List<Tuple<string, string, string>>();
				if(!LoadFlg) { Load(out _); }

				foreach(var tSection in Lines) {
					// Key lines before the first section sit in the root with Section "" and are
					// left out.
					if(tSection.Section == "") { continue; }
					foreach(var tKey in tSection.Lines) {
						if(tKey.Key == "") { continue; }
						vRtn.Add(new Tuple<string, string, string>(tSection.Section, tKey.Key, tKey.Value));
					}
				}

				return vRtn;
			}

			/// <summary>
			/// セクション行
			/// </summary>
			/// <param name="pLine">行</param>
			/// <param name="pSection">セクション</param>
			/// <param name="pComment">コメント</param>
			/// <returns>true:セクション行</returns>
			private bool IsSection(string pLine, out string pSection, out string pComment) {
				pSection = "";
				pComment = "";
				// The comment starts at the first '#' or ';' anywhere in the line, even inside
				// brackets or quotes.
				int p = pLine.IndexOfAny(CharKind.Comments);
				if (p >= 0)	{
					pComment = pLine.Substring(p);
					pLine = pLine.Substring(0, p);
				}
				if (pLine.Length < 1) return false;
				if (pLine[0] != CharKind.SectionStart) return false;
				p = pLine.IndexOf(CharKind.SectionEnd);
				// Needs at least one character between the brackets. Example: "[ab] x" gives
				// section "ab" and comment " x".
				if (p < 2) return false;
				pSection = pLine.Substring(1, p - 1);
				pLine = pLine.Substring(p + 1);
				// Text after ']' is kept in front of the comment, so Save writes the line back
				// unchanged.
				pComment = pLine + pComment;
				return true;
			}

			/// <summary>
			/// セクションを追加
			/// </summary>
			/// <param name="pSection">セクション</param>
			/// <param name="pComment">コメント</param>
			/// <returns></returns>
			private Line AddSection(string pSection, string pComment) {
				var vLine = new Line(Path, CharCodeKind) { Section = pSection, Comment = pComment };
				Lines.Add(vLine);
				return vLine;
			}

			/// <summary>
			/// キー、値の行
			/// </summary>
			/// <param name="pLine">行</param>
			/// <param name="pKey">キー</param>
			/// <param name="pValue">値</param>
			/// <param name="pComment">コメント</param>
			/// <returns>true:キーと値の行</returns>
			private bool IsKeyValue(string pLine, out string pKey, out string pValue, out string pComment) {
				pKey = "";
				pValue = "";
				pComment = "";
				int p = pLine.IndexOfAny(CharKind.Comments);
				// 引用符で囲まれた値の中の'#'と';'はコメントにしない
				int e = pLine.IndexOf(CharKind.Equal);
				if (0 < e && e < p && pLine[e + 1] == CharKind.DblQrt) {
					int q = pLine.IndexOf(CharKind.DblQrt, e + 2);
					if (q > p) { p = pLine.IndexOfAny(CharKind.Comments, q); }
				}
				if (p >= 0)	{
					pComment= pLine.Substring(p);
					pLine = pLine.Substring(0, p);
				}

				p = pLine.IndexOf(CharKind.Equal);
				// Lines with no '=' or a leading '=' are not key lines. The key is taken verbatim,
				// including any spaces before '='.
				if (p < 1)return false;

				pKey = pLine.Substring(0, p);
				pLine = pLine.Substring(p + 1);

				p = pLine.IndexOf(CharKind.DblQrt);
				if(p == 0) {
					var p2 = pLine.IndexOf(CharKind.DblQrt, 1);
					// An opening quote with no closing quote makes the line count as an other
					// line, kept raw.
					if (p2 < 0)return false;
					// Example: k="a b" ;c gives value "a b" and comment " ;c", which Save writes
					// back as k="a b" ;c.
					pValue = pLine.Substring(1, p2 - p - 1);
					pLine = pLine.Substring(p2 + 1);
				} else {
					// An unquoted value ends at the first space or tab. The rest moves into the
					// comment and is written back after the value.
					p = pLine.IndexOfAny(CharKind.Spaces);
					if (p < 0) {
						pValue = pLine;
						pLine = "";
					} else {
						pValue = pLine.Substring(0, p);
						pLine = pLine.Substring(p);
					}
				}
				pComment = pLine + pComment;
				return true;
			}

			/// <summary>
			/// キー、値を追加
			/// </summary>
			/// <param name="pSection">行</param>
			/// <param name="pKey">キー</param>
			/// <param name="pValue">値</param>
			/// <param name="pComment">コメント</param>
			private void AddKeyValue(Line pSection, string pKey, string pValue, string pComment) {
				var vLine = new Line(Path, CharCodeKind) { Key = pKey, Value = pValue, Comment = pComment };
				pSection.Lines.Add(vLine);
			}

			/// <summary>
			/// それ以外
			/// </summary>
			/// <param name="pSection">行</param>
			/// <param name="pLine">それ以外</param>
			private void AddOther(Line pSection, string pLine) {
				var vLine = new Line(Path, CharCodeKind) { LineRaw = pLine };
				pSection.Lines.Add(vLine);
			}

			/// <summary>
			/// セクションを検索する。
			/// </summary>
			/// <param name="pSection">セクション</param>
			private Line SrhSection(string pSection) {
				// Loads on first lookup. A load error is ignored and the lookup runs on whatever
				// was read; after a failed read of an existing file the next lookup loads again.
				if(!LoadFlg) { Load(out _); }
				foreach(var tSection in Lines) {
					if(tSection.Section == "") { continue; }
					if(tSection.Section != pSection) { continue; }
					return tSection;
				}
				return null;
			}

			/// <summary>
			/// SectionとKeyを検索する。
			/// </summary>
			/// <param name="pSection">セクション</param>
			/// <param name="pKey">キー</param>
			private Line SrhKey(string pSection, string pKey) {
				var vSection = SrhSection(pSection);
				if (vSection == null) { return null; }
				foreach(var tLine in vSection.Lines) {
					if(tLine.Key == "") { continue; }
					if(tLine.Key != pKey) { continue; }
					return tLine;
				}
				return null;
			}
		}
		#endregion
	}
}
