/*
 * Wraps one ZIP file path and opens the archive anew inside each method, so no archive handle is
 * kept between calls. Most methods catch every exception, hand it back through an out parameter,
 * and signal failure with null or false. GetFullNames and GetLengths enumerate entries in the same
 * archive order, so their lists line up by index while the file is unchanged. GetStr builds on
 * GetBytes, and Decompress writes one entry beneath an output directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Real {

	/// <summary>ZIPファイルの操作機能を提供します。</summary>
	public class Zip {

		/// <summary>ZIPファイルパスを取得します。</summary>
		public readonly string ZipFilePath;

		/// <summary>ZIPファイルパスを指定して、<see cref="Zip"/> クラスの新規インスタンスを初期化します。</summary>
		/// <param name="pZipFilePath">ZIPファイルパス</param>
		public Zip(string pZipFilePath) => ZipFilePath = pZipFilePath;

		/// <summary>エントリ名を返します。 ディレクトリをエントリ名の最後に付けて返します。</summary>
		/// <param name="pEx">例外</param>
		/// <returns>エントリ</returns>
		public List<string> GetFullNames(out Exception pEx) {
			pEx = null;
			List<string> ret = new List<string>();

			try {
				// Directory entries appear here as names ending in '/'.
				using (ZipArchive za = ZipFile.OpenRead(this.ZipFilePath)) {
					foreach (ZipArchiveEntry i in za.Entries) {
						ret.Add(i.FullName);
					}
				}
			} catch (Exception ex) {
				pEx = ex;
				// Null rather than an empty list marks failure, so callers must test for null.
				return null;
			}

			return ret;
		}

		/// <summary>ファイルのサイズを返します。ディレクトリの場合 0 を返します。</summary>
		/// <param name="pEx">例外</param>
		/// <returns>エントリ</returns>
		public List<long> GetLengths(out Exception pEx) {
			pEx = null;
			List<long> ret = new List<long>();

			try {
				using (ZipArchive za = ZipFile.OpenRead(this.ZipFilePath)) {
					foreach (ZipArchiveEntry i in za.Entries) {
						// Length is the uncompressed size, and directory entries report 0.
						ret.Add(i.Length);
					}
				}
			} catch (Exception ex) {
				pEx = ex;
				return null;
			}

			return ret;
		}

		/// <param name="pCutPath">デフォルトは0</param>
		public bool Decompress(string pFullName, string pOutDirectory, out string pOutFile, out Exception pEx, Func<int, bool> pFnc = null, int pCutPath = 0) {
			pOutFile = null;
			pEx = null;

			try {
				using (ZipArchive zip = ZipFile.OpenRead(this.ZipFilePath)) {
					ZipArchiveEntry zae = zip.GetEntry(pFullName);
					if (zae == null) return false;

					// Backslashes let the prefix stripping and the output path use Windows
					// separators.
					string fullName = pFullName.Replace('/', '\\');
					// Drops up to pCutPath leading folders, e.g. "a/b/c.txt" with pCutPath 1
					// becomes "b\c.txt"; stops early once no separator remains.
					for (int i = 0 ; i < pCutPath ; i++) {
						int index = fullName.IndexOf('\\');
						if (index < 0) break;

						fullName = fullName.Substring(index + 1);
					}
					pOutFile = pOutDirectory + @"\" + fullName;

					// GetFullPath resolves ".." segments, and the trailing backslash makes the
					// prefix test match whole folder names, so an entry like "../x.txt" is
					// rejected and reported through pEx.
					string baseFull = Path.GetFullPath(pOutDirectory + @"\");
					string outFull = Path.GetFullPath(pOutFile);
					if (!outFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase)) {
						throw new InvalidDataException("Entry path is outside the output directory: " + pFullName);
					}

					// End with "/" is a directory.
					if (pFullName.Substring(pFullName.Length - 1, 1) == "/") {
						return ToolFile.MakeDirectory(pOutFile, out pEx);
					}

					// 親フォルダが無い場合は作成する
					if (!ToolFile.MakeDirectory(pOutFile.Substring(0, pOutFile.LastIndexOf('\\')), out pEx)) return false;

					using (Stream fs = zae.Open()) {
						using (FileStream wfs = new FileStream(pOutFile, FileMode.Create, FileAccess.Write)) {
							while (true) {
								byte[] buffer = new byte[1024 * 1];

								int len = fs.Read(buffer, 0, buffer.Length);
								// Read returns 0 only at the end of the entry stream.
								if (len < 1) break;

								wfs.Write(buffer, 0, len);

								pFnc?.Invoke(len);
							}
						}
					}
				}
			} catch (Exception ex) {
				pEx = ex;
				return false;
			}

			return true;
		}

		/// <summary>ZIPファイルを新規に作成します。</summary>
		/// <param name="pEx">例外</param>
		/// <returns>成功した場合、真</returns>
		public bool Create(out Exception pEx) {
			pEx = null;

			try {
				// Create mode refuses an existing file, so this fails when the path is taken;
				// disposing writes an empty archive.
				using (var stream = ZipFile.Open(this.ZipFilePath, ZipArchiveMode.Create)) {
					// Do nothing because reading 'stream' is not done.
				}
			} catch (Exception ex) {
				pEx = ex;
				return false;
			}

			return true;
		}

		/// <summary>Add file from the specified local file path.</summary>
		/// <param name="pEntry">Full name as entry</param>
		/// <param name="pPath">ファイルパス</param>
		/// <param name="pEx">例外</param>
		/// <returns>成功した場合、真</returns>
		public bool AddFile(string pEntry, string pPath, out Exception pEx) {
			pEx = null;

			try {
				// Update mode opens or creates the archive, and changes are written when it is
				// disposed. An entry of the same name is not replaced; a second one is added.
				using (var stream = ZipFile.Open(this.ZipFilePath, ZipArchiveMode.Update)) {
					stream.CreateEntryFromFile(pPath, pEntry);
				}
			} catch (Exception ex) {
				pEx = ex;
				return false;
			}

			return true;
		}

		/// <summary>Add text entry from the specified string.</summary>
		/// <param name="pEntry">Full name as entry</param>
		/// <param name="pStr">文字列</param>
		/// <param name="pEx">例外</param>
		/// <param name="pCharCode">文字コード</param>
		/// <returns>成功した場合、真</returns>
		public bool AddStr(string pEntry, string pStr, out Exception pEx, CharCodeKind pCharCode = CharCodeKind.ShiftJis_CrLf) {
			pEx = null;

			try {
				using (var stream = ZipFile.Open(this.ZipFilePath, ZipArchiveMode.Update)) {
					CharCode charCode = CharCode.Get(pCharCode);

					ZipArchiveEntry zae = stream.CreateEntry(pEntry);
					// Disposing the writer closes the entry stream before the archive is disposed.
					// pStr is written as is, with no line-ending conversion.
					using (StreamWriter writer = new StreamWriter(zae.Open(), charCode.Encoding)) {
						writer.Write(pStr);
					}
				}
			} catch (Exception ex) {
				pEx = ex;
				return false;
			}

			return true;
		}

		/// <summary>ZIP内のファイルを byte型のリストとして出力します。</summary>
		/// <param name="pEntry">エントリ名</param>
		/// <param name="pBytes">byte型のリスト</param>
		/// <param name="pEx">例外</param>
		/// <returns>成功した場合、真</returns>
		public bool GetBytes(string pEntry, out byte[] pBytes, out Exception pEx) {
			pBytes = null;
			pEx = null;

			try {
				using (var stream = ZipFile.Open(this.ZipFilePath, ZipArchiveMode.Read)) {
					ZipArchiveEntry zae = stream.GetEntry(pEntry);
					if (zae == null) {
						return false;
					}

					using (Stream zs = zae.Open()) {
						List<byte> list = new List<byte>();

						while (true) {
							// Reads one byte at a time until -1 marks the end; an empty entry
							// yields a zero-length array.
							int value = zs.ReadByte();
							if (value < 0) break;

							list.Add((byte)value);
						}

						pBytes = list.ToArray();
					}
				}
			} catch (Exception ex) {
				pEx = ex;
				return false;
			}

			return true;
		}


		/// <summary>ZIP内のテキストファイルを文字列として出力します。</summary>
		/// <param name="pEntry">エントリ名</param>
		/// <param name="pStr">文字列</param>
		/// <param name="pEx">例外</param>
		/// <param name="pCharCode">文字コード</param>
		/// <returns>成功した場合、真</returns>
		public bool GetStr(string pEntry, out string pStr, out Exception pEx, CharCodeKind pCharCode = CharCodeKind.ShiftJis_CrLf) {
			// pStr stays empty on failure.
			pStr = "";
			if (!this.GetBytes(pEntry, out byte[] bufs, out pEx)) {
				return false;
			}

			// Decoding errors are not caught here and reach the caller.
			pStr = CharCode.Get(pCharCode).BytesToStr(bufs, 0, int.MaxValue);
			return true;
		}
	}
}
