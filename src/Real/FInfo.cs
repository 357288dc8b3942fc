/*
 * Represents one file or directory as a tree node: the full path is split into Path and Name at
 * the last delimiter, Parent points upward and LowInfos holds the children. ToolFile.SrhFile
 * builds these trees and then calls Sort, which orders each child list with directories first and
 * names compared so that digit runs compare as numbers. Recursion walks a node and its descendants
 * depth-first and stops at the first non-null callback result.
 */
using System;
using System.Collections.Generic;

namespace Real
{
    public class FInfo
    {
        public string Path;
        public string Name;
        public char Delimiter;
        public bool IsDirectory;
        public DateTime? CreateTime;
        public DateTime? WriteTime;
        public FInfo Parent;
        public List<FInfo> LowInfos = new List<FInfo>();

        public string NameWithoutExt
        {
            get
            {
                int pos = Name.LastIndexOf(".");
                // A dot at index 0 counts as no extension, so ".profile" stays whole, while
                // "a.b.txt" gives "a.b".
                return pos <= 0 ? Name : Name.Substring(0, pos);
            }
        }

        public string Ext
        {
            get
            {
                int pos = Name.LastIndexOf(".");
                // With no dot, or only a leading dot, there is no extension.
                return pos <= 0 ? "" : Name.Substring(pos + 1);
            }
        }

        public string FullPath
        {
            get { return Path + Delimiter.ToString() + Name; }
        }

        public string FullPathWithoutExt
        {
            get { return Path + Delimiter.ToString() + NameWithoutExt; }
        }

        public string FullPathWithoutTop
        {
            // Strips the top ancestor's full path plus one delimiter: top "C:\root" and node
            // "C:\root\sub\x.txt" give "sub\x.txt". A root node has no TopParent and gives "".
            get { return TopParent == null ? "" : FullPath.Substring(TopParent.FullPath.Length + 1); }
        }

        public FInfo TopParent
        {
            get
            {
                if (Parent == null)
                {
                    return null;
                }
                FInfo parent = Parent;
                while (parent.Parent != null)
                {
                    parent = parent.Parent;
                }
                return parent;
            }
        }

        public object Work;

        public FInfo(string pFullPath, bool pIsDirectory, DateTime? pCreateTime, DateTime? pWriteTime, FInfo pParent, char pDelimiter = '\\')
        {
            // When pFullPath has no delimiter, DivFullPath leaves both Path and Name empty, and
            // its false result is ignored here.
            ToolFile.DivFullPath(pFullPath, out Path, out Name, pDelimiter);
            Delimiter = pDelimiter;
            IsDirectory = pIsDirectory;
            CreateTime = pCreateTime;
            WriteTime = pWriteTime;
            Parent = pParent;
        }

        public void Sort(List<FInfo> pLowInfos = null)
        {
            if (pLowInfos == null)
            {
                pLowInfos = LowInfos;
            }

            // The root call passes nothing and sorts its own LowInfos. The recursive calls pass
            // each child directory's list, so the whole subtree is sorted in place.
            pLowInfos.Sort(SortFnc);
            foreach(FInfo fInfo in pLowInfos)
            {
                if (fInfo.IsDirectory)
                {
                    Sort(fInfo.LowInfos);
                }
            }
        }

        //  ディレクトリ優先、名前無しの数字文字列継続部分は数字としてソート
        private int SortFnc(FInfo pX, FInfo pY)
        {
            if (pX.IsDirectory != pY.IsDirectory)
            {
                return pX.IsDirectory ? -1 : 1;
            }

            // The extension is ignored, so "a.txt" and "a.csv" compare equal, and this comparison
            // does not fix their relative order.
            return ToolStr.Compare(pX.NameWithoutExt, pY.NameWithoutExt);
        }

        public bool Recursion<T>(Func<FInfo, T> pFunc, out T pEx)
        {
            return RecursionK(pFunc, out pEx, this);
        }

        bool RecursionK<T>(Func<FInfo, T> pFunc, out T pEx, FInfo pFInfo)
        {
            // This is pre-order: the callback sees a node before its children. The first non-null
            // result ends the whole walk and comes back in pEx with false.
            pEx = pFunc(pFInfo);
            if (pEx != null)
            {
                return false;
            }

            foreach (FInfo fInfo in pFInfo.LowInfos)
            {
                if (!RecursionK(pFunc, out pEx, fInfo))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
