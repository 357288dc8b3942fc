/*
 * Parses a history text file into version-tagged blocks of lines and answers version queries about
 * them. The constructor reads the file line by line: a line starting with "Ver" that carries four
 * non-negative numbers opens a new block, and the lines after it go into that block until the next
 * header. GetMaxVersion finds the highest version among the blocks, and GetLines collects the
 * lines of every block newer than a given version. Both rely on Data.CmpVersion, which compares
 * the four parts in order.
 */
using System.Collections.Generic;

namespace Updater
{
    public class HistoryData
    {
        /// <summary>
        /// Header marker. It must be at position 0 of a line for IsVersion to consider the line.
        /// </summary>
        private const string Version = "Ver";

        private readonly List<Data> DataLst = new List<Data>();
        //--------------------------
        //コンストラクタ
        //--------------------------
        public HistoryData(string pPath)
        {
            // The reader is opened with the ShiftJis_CrLf kind, and the using block closes it when
            // reading ends.
            using (var file = new Real.FileInOut(pPath, Real.CharCodeKind.ShiftJis_CrLf)) {
                Data data = null;
                for (; ; ) {
                    // Any nonzero return from ReadLine ends the loop.
                    if (file.ReadLine(out string line, out _, false, false) != 0) {
                        break;
                    }
                    if (IsVersion(line, out int major, out int minor, out int buildNo, out int privateNo)) {
                        data = new Data(major, minor, buildNo, privateNo);
                        DataLst.Add(data);
                    }
                    else {
                        // Lines that come before the first header have no block to join, so they
                        // are dropped.
                        if (data != null) {
                            data.LineAdd(line);
                        }
                    }
                }
            }
        }
        public bool GetMaxVersion(out int pMajor, out int pMinor, out int pBuildNo, out int pPrivateNo)
        {
            // Every part starts at -1. A parsed header never has a negative part, so the first
            // block always compares as newer. With no blocks, all four stay -1 and the method
            // returns false.
            pMajor = -1;
            pMinor = -1;
            pBuildNo = -1;
            pPrivateNo = -1;
            foreach (var data in DataLst) {
                if (data.CmpVersion(pMajor, pMinor, pBuildNo, pPrivateNo) < 0) {
                    pMajor = data.Major;
                    pMinor = data.Minor;
                    pBuildNo = data.BuildNo;
                    pPrivateNo = data.PrivateNo;
                }
            }
            if (pMajor < 0) {
                return false;
            }
            else {
                if (pMinor < 0) {
                    return false;
                }
                else {
                    if (pBuildNo < 0) {
                        return false;
                    }
                    else {
                        if (pPrivateNo < 0) {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 指定のバージョン以降の更新内容を取得する
        /// </summary>
        /// <param name="pMajor"></param>
        /// <param name="pMinor"></param>
        /// <param name="pBuildNo"></param>
        /// <param name="pPrivateNo"></param>
        /// <returns></returns>
        public List<string> GetLines(int pMajor, int pMinor, int pBuildNo, int pPrivateNo)
        {
            // Blocks are added in file order, not sorted. If a version appears twice, its lines
            // can appear twice.
            var lst = new List<string>();
            foreach (var data in DataLst) {
                // AddRange copies the block's elements, so the returned list is separate from the
                // block's own list.
                lst.AddRange(data.GetLines(pMajor, pMinor, pBuildNo, pPrivateNo));
            }
            return lst;
        }
        private bool IsVersion(string pLine,
                            out int pMajor, out int pMinor, out int pBuildNo, out int pPrivateNo)
        {
            pMajor = -1;
            pMinor = -1;
            pBuildNo = -1;
            pPrivateNo = -1;
            if (pLine.IndexOf(Version) != 0) {
                return false;
            }
            string[] datas = pLine.Replace(".", " ").Split();
            foreach (var data in datas) {
                if (int.TryParse(data, out int val)) {
                    if (val >= 0) {
                        if (pMajor < 0) {
                            pMajor = val;
                        }
                        else {
                            if (pMinor < 0) {
                                pMinor = val;
                            }
                            else {
                                if (pBuildNo < 0) {
                                    pBuildNo = val;
                                }
                                else {
                                    // A fifth or later number overwrites PrivateNo.
                                    pPrivateNo = val;
                                }
                            }
                        }
                    }
                }
            }
            // Fewer than four usable numbers means the line is not a header, even though some out
            // values may already be set.
            if (pPrivateNo < 0) {
                return false;
            }
            return true;
        }
        private class Data
        {
            public readonly int Major;
            public readonly int Minor;
            public readonly int BuildNo;
            public readonly int PrivateNo;

            private readonly List<string> Lines = new List<string>();

            public Data(int pMajor, int pMinor, int pBuildNo, int pPrivateNo)
            {
                this.Major = pMajor;
                this.Minor = pMinor;
                this.BuildNo = pBuildNo;
                this.PrivateNo = pPrivateNo;
            }
            public void LineAdd(string pLine)
            {
                // Empty lines are skipped, so blank separators in the file are not kept.
                if (pLine == "") {
                    return;
                }
                this.Lines.Add(pLine);
            }
            /// <summary>
            /// 指定バージョン以降の情報を取得する
            /// </summary>
            /// <param name="pMajor"></param>
            /// <param name="pMinor"></param>
            /// <param name="pBuildNo"></param>
            /// <param name="pPrivateNo"></param>
            /// <returns></returns>
            public List<string> GetLines(int pMajor, int pMinor, int pBuildNo, int pPrivateNo)
            {
                int cmp = CmpVersion(pMajor, pMinor, pBuildNo, pPrivateNo);
                // Returns an empty list when the requested version is equal to or newer than this
                // block.
                if (cmp >= 0) {
                    return new List<string>();
                }
                // Returns the block's internal list itself, not a copy.
                return Lines;
            }
            /// <summary>
            /// Returns 1 when the argument version is newer than this block, -1 when it is older
            /// and 0 when equal. It compares Major, then Minor, BuildNo and PrivateNo, and stops at
            /// the first part that differs.
            /// </summary>
            public int CmpVersion(int pMajor, int pMinor, int pBuildNo, int pPrivateNo)
            {
                if (pMajor > this.Major) {
                    return 1;
                }
                if (pMajor < this.Major) {
                    return -1;
                }
                if (pMinor > this.Minor) {
                    return 1;
                }
                if (pMinor < this.Minor) {
                    return -1;
                }
                if (pBuildNo > this.BuildNo) {
                    return 1;
                }
                if (pBuildNo < this.BuildNo) {
                    return -1;
                }
                if (pPrivateNo > this.PrivateNo) {
                    return 1;
                }
                if (pPrivateNo < this.PrivateNo) {
                    return -1;
                }
                return 0;
            }
        }
    }
}
