/*
 * Reads and writes a file or a caller-supplied stream as bytes or lines, converting text through
 * the CharCode chosen at construction. A path-based instance opens its FileStream lazily on the
 * first read or write and keeps it until Close, while a stream-based instance uses the given
 * stream directly. Line reading pulls single bytes through ReadByte and stops when the buffer ends
 * with the CharCode's line-ending bytes, optionally ignoring endings inside double quotes. Each
 * operation reports its status as an int, 0 for success or a negative Result code, and returns any
 * exception through an out parameter instead of throwing it.
 */
using System;
using System.Collections.Generic;

namespace Real
{
    public class FileInOut : IDisposable
    {
        /// <summary>
        /// Closes the stream even when it came from the caller; only the finalizer skips that case,
        /// by checking Path.
        /// </summary>
        public void Dispose() { Close(); }

        private const char DoubleQuotationChar = '"';

        public readonly CharCode CharCode;

        private const string ErrMsgCrLf = "ファイル末尾に改行コードがありません。";
        //==============================================================================
        public class Result
        {
            /// <summary>
            /// Status codes are negative so they never collide with 0, the success value every
            /// method here returns.
            /// </summary>
            public const int Exception = -1;
            public const int Eof = -2;
            public const int NoneCrLf = -3;
        }
        //------------------------------------------------------------------------------
        private readonly string Path;
        private System.IO.Stream Stream;
        //==============================================================================
        public FileInOut(string pPath, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf)
        {
            Path = pPath;
            CharCode = Real.CharCode.Get(pCharCodeKind);
        }
        //------------------------------------------------------------------------------
        public FileInOut(System.IO.Stream pStream, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf)
        {
            Stream = pStream;
            CharCode = Real.CharCode.Get(pCharCodeKind);
        }
        //------------------------------------------------------------------------------
        ~FileInOut()
        {
            // 呼出し元のストリームは閉じない
            if (Path != null) { Dispose(); }
        }
        //==============================================================================
        public int ReadByte(out byte pResult, out Exception pEx)
        {
            pResult = 0;
            pEx = null;

            try
            {
                // Opens the file on the first read; the stream then stays open for later calls
                // until Close.
                if (Stream == null)
                {
                    Stream = new System.IO.FileStream(Path,
                                           System.IO.FileMode.Open,
                                           System.IO.FileAccess.Read);

                }
                int ret = Stream.ReadByte();
                // Stream.ReadByte returns -1 at end of stream, which maps to Eof with pResult left
                // at 0.
                if (ret < 0) { return Result.Eof; }
                pResult = (byte)ret;
            }
            catch (Exception ex)
            {
                pEx = ex;
                return Result.Exception;
            }

            return 0;
        }
        //------------------------------------------------------------------------------
        public int ReadLine(out string pResult, out Exception pEx, bool pDoubleQuotation = false, bool pNoneCrLf = false)
        {
            pResult = "";
            int ret;

            byte[] data;
            ret = ReadLine(out data, out pEx, pDoubleQuotation, pNoneCrLf);
            if (ret != 0) { return ret; }

            // Decoding happens only on success; on any nonzero status pResult stays the empty
            // string.
            pResult = CharCode.BytesToStr(data);
            return 0;
        }
        //------------------------------------------------------------------------------
        public int ReadLine(out byte[] pResult, out Exception pEx, bool pDoubleQuotation = false, bool pNoneCrLf = false)
        {

            pResult = null;

            List<byte> bytes = new List<byte>();
            // inDQ flips on every quote byte, so a doubled quote inside a quoted field flips it
            // twice and leaves the state unchanged.
            bool inDQ = false;
            bool readEOF = false;

            while (true)
            {

                byte work;
                int ret = ReadByte(out work, out pEx);
                // At end of stream, an empty buffer means there are no more lines. Leftover bytes
                // without a line ending are returned as the last line only when pNoneCrLf is set;
                // otherwise they are dropped and NoneCrLf is returned.
                if (ret == Result.Eof)
                {
                    if (bytes.Count == 0) { return Result.Eof; }
                    if (pNoneCrLf) { readEOF = true; break; }
                    pEx = new Exception(ErrMsgCrLf);
                    return Result.NoneCrLf;
                }
                else
                {
                    if (ret != 0) { return ret; }
                }

                if (work == DoubleQuotationChar) { inDQ = !inDQ; }
                bytes.Add(work);

                if (pDoubleQuotation)
                {
                    // Inside quotes the line-ending check is skipped. For example, with CrLfB as
                    // 13,10, the input a"b 13 10 c" 13 10 yields one line, a"b 13 10 c", rather
                    // than two.
                    if (inDQ) { continue; }
                }

                if (EndIsCrLf(bytes))
                {
                    break;
                }

            }

            // Trims the line ending that EndIsCrLf matched; a line that ran to end of stream has
            // no ending to remove.
            if (!readEOF)
            {
                bytes.RemoveRange(bytes.Count - CharCode.CrLfB.Length, CharCode.CrLfB.Length);
            }


            pResult = bytes.ToArray();

            return 0;

        }
        //------------------------------------------------------------------------------
        public int WriteLine(bool pAppend, string pLine, out Exception pEx)
        {
            return WriteLine(pAppend, CharCode.StrToBytes(pLine), out pEx);

        }
        //------------------------------------------------------------------------------
        public int WriteLine(bool pAppend, byte[] pData, out Exception pEx)
        {

            return Write(pAppend, pData, true, out pEx);

        }
        //------------------------------------------------------------------------------
        public int Write(bool pAppend, string pLine, bool pCrLf, out Exception pEx)
        {
            return Write(pAppend, CharCode.StrToBytes(pLine), pCrLf, out pEx);

        }
        //------------------------------------------------------------------------------
        public int Write(bool pAppend, byte[] pData, bool pCrLf, out Exception pEx)
        {
            pEx = null;

            try
            {

                // A non-append write on a path closes any open stream and reopens with Create,
                // which truncates the file. Later appends reuse that stream, so write with false
                // first and true after. A caller's stream is kept and written at its position.
                if (!pAppend && Path != null)
                {
                    Close();
                }

                if (Stream == null)
                {
                    Stream = new System.IO.FileStream(Path,
                                           pAppend ? System.IO.FileMode.Append : System.IO.FileMode.Create,
                                           System.IO.FileAccess.Write);

                }


                // A null pData writes nothing, but pCrLf can still emit the line ending, which
                // gives an empty line.
                if (pData != null)
                {
                    Stream.Write(pData, 0, pData.Length);
                }

                if (pCrLf)
                {
                    Stream.Write(CharCode.CrLfB, 0, CharCode.CrLfB.Length);
                }



            }
            catch (Exception ex)
            {
                pEx = ex;
                return Result.Exception;
            }

            return 0;
        }
        //------------------------------------------------------------------------------
        public long GetFileSize(out Exception pEx)
        {
            pEx = null;
            try
            {
                // The size comes from the path rather than the open stream. With a null Path, as
                // in the stream constructor, FileInfo throws and the method returns -1 with pEx
                // set.
                return new System.IO.FileInfo(Path).Length;
            }
            catch (Exception ex)
            {
                pEx = ex;
            }

            return -1;


        }
        //------------------------------------------------------------------------------
        private void Close()
        {

            if (Stream != null)
            {
                Stream.Close();
                // Nulling the field makes the next read or write reopen the file from the path.
                Stream = null;
            }
        }
        //------------------------------------------------------------------------------
        private bool EndIsCrLf(List<byte> pBytes)
        {

            byte[] crlf = CharCode.CrLfB;

            // A buffer shorter than the line ending cannot end with it, and this check also keeps
            // the index below in range.
            if (pBytes.Count < crlf.Length) { return false; }

            for (int i = 0; i < crlf.Length; ++i)
            {
                // Compares the last crlf.Length bytes in order; for example, with two ending bytes
                // and five buffered bytes it checks indexes 3 and 4.
                if (crlf[i] != pBytes[pBytes.Count - crlf.Length + i]) { return false; }
            }
            return true;
        }


        //------------------------------------------------------------------------------



    }
}
