/*
 * Keeps a sequence of strings as length-prefixed records in one byte array, each record an int
 * byte count followed by the text in the chosen character code. Sizes indexes every record's
 * offset and length for Get, and GetNext walks the records in order from the last Load. Save
 * writes the array unchanged, so Load rebuilds the same index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace Real{
	/// <summary>
	/// バイナリファイルを扱うクラス
	/// </summary>
	public class BinaryFile{
		private byte[] Data;

		private readonly CharCode CharCode;

		/// <summary>
		/// Four bytes, written and read by BitConverter in the machine's byte order.
		/// </summary>
		private readonly int SizeLen = BitConverter.GetBytes(0).Length;
		private readonly List<(int Offset, int DataSize)> Sizes = new List<(int Offset, int DataSize)>();

		public BinaryFile(CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf) {
			CharCode = Real.CharCode.Get(pCharCodeKind);
		}

		public void Add(string pData) {
			var bytes = CharCode.StrToBytes(pData);
			var bytesLen = BitConverter.GetBytes(bytes.Length);

			var addLen = SizeLen + bytes.Length;

			int offset;
			if(Data == null) {
				offset = 0;
				Data = new byte[addLen];
			} else {
				offset = Data.Length;
				Array.Resize(ref Data, Data.Length + addLen);
			}
			Array.Copy(bytesLen, 0, Data, offset, SizeLen);

			// The stored offset is the record start, where its length prefix sits, so Get adds
			// SizeLen to reach the text. E.g. a first 2-byte string gets offset 0, its text starts
			// at 4, and the next record starts at 6.
			Sizes.Add((offset, bytes.Length));
			offset += SizeLen;
			Array.Copy(bytes, 0, Data, offset, bytes.Length);
		}

		/// <summary>
		/// Values round-trip as text: Get&lt;T&gt; parses them back with the type's TypeDescriptor
		/// converter.
		/// </summary>
		public void Add<T>(T pData) => Add(pData.ToString());

		public string Get(int pDNo) => CharCode.BytesToStr(Data, Sizes[pDNo].Offset + SizeLen, Sizes[pDNo].DataSize);

		public T Get<T>(int pDNo) {
			var tc = TypeDescriptor.GetConverter(typeof(T));
			return (T)tc.ConvertFromString(Get(pDNo));
		}

		private int NextNo;
		public string GetNext() => GetNext<string>();
		public T GetNext<T>() {
			// NextNo is reset only by Load, so Add does not move the read position.
			NextNo++;
			return Get<T>(NextNo - 1);
		}

		public bool Load(string pPath, out Exception pEx) {
			var len = ToolFile.GetFileLen(pPath, out pEx);
			// Data and Sizes are untouched on this early return, and pEx is as GetFileLen set it.
			if(len == null) { return false; }
			var fileLen = (int)len;
			Data = new byte[fileLen];

			try {
				using (var fs = new FileStream(pPath, FileMode.Open, FileAccess.Read))
				{
					fs.Read(Data, 0, Data.Length);
				}
			} catch (Exception ex) {
				pEx = ex;
				return false;
			}

			Sizes.Clear();
			var p = 0;
			while (p < fileLen) {
				int bytesLen;
				try {
					bytesLen = BitConverter.ToInt32(Data, p);
				} catch(Exception ex) {
					pEx = ex;
					return false;
				}
				Sizes.Add((p, bytesLen));
				p += SizeLen + bytesLen;
			}

			NextNo = 0;
			return true;
		}

		public bool Save(string pPath, out Exception pEx) {
			pEx = null;

			try {
				using (var fs = new FileStream(pPath, FileMode.Create, FileAccess.Write))
				{
					fs.Write(Data, 0, Data.Length);
				}
			} catch (Exception ex) {
				pEx = ex;
				return false;
			}
			return true;
		}
	}
}
