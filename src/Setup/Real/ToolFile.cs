/*
 * Wraps file and directory work from System.IO, the Visual Basic FileSystem class and kernel32.
 * Most members report failure as false or null, with the exception in an out parameter, instead of
 * throwing. IsFile and IsDirectory serve as the shared precondition checks for the other members.
 * SrhFile builds an FInfo tree of a directory, filtered by extension and bounded in depth, while a
 * ToolForm.Enable locks a form and polls a stop button at each entry. FInfo.Recursion and
 * SortInfoByName then walk that tree, and FileFilter supplies filter strings for the save dialog.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Real {
	public class ToolFile {
		public static bool IsFile( string pPath, out Exception pEx ) {
			pEx = null;
			if( File.Exists( pPath ) ) return true;
			pEx = ErrException.GetFileNotFound( pPath );
			return false;
		}
		/// <summary>
		/// On failure this returns null and puts the exception in pEx. On success the caller owns
		/// the stream and must dispose it.
		/// </summary>
		public static FileStream OpenFile( string pPath, FileMode pFileMode, FileAccess pFileAccess, out Exception pEx ) {
			pEx = null;
			FileStream dat;
			try {
				dat = new FileStream( pPath, pFileMode, pFileAccess );
			} catch( Exception e ) {
				pEx = e;
				return null;
			}
			return dat;
		}
		public static bool ReadFileAll( string pPath, out byte[] pBytes, out Exception pEx ) {
			pBytes = null;
			// A null stream is allowed in using, which then skips disposal, and pEx already
			// carries the error from OpenFile.
			using( FileStream dat = OpenFile( pPath, FileMode.Open, FileAccess.Read, out pEx ) ) {
				if( dat == null ) return false;
				// The buffer is sized from the stream length, so an empty file yields an empty
				// array and true.
				byte[] byteAry = new byte[dat.Length];
				dat.Read( byteAry, 0, byteAry.Length );
				pBytes = byteAry;
				return true;
			}
		}
		public static bool ReadFileAll( string pPath, out string pStr, out Exception pEx, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf ) {
			// On failure pStr is "" rather than null. The bytes are decoded with the given code
			// kind, which is Shift-JIS with CRLF by default.
			pStr = "";
			if( ! ReadFileAll( pPath, out byte[] bytes
					, out pEx ) ) return false;
			pStr = CharCode.Get( pCharCodeKind ).BytesToStr( bytes, 0, int.MaxValue );
			return true;
		}
		/// <summary>
		/// FileMode.Create truncates an existing file, so the file ends up holding exactly pBytes.
		/// </summary>
		public static bool WriteFileAll( string pPath, byte[] pBytes, out Exception pEx ) {
			using( FileStream dat = OpenFile( pPath, FileMode.Create, FileAccess.Write, out pEx ) ) {
				if( dat == null ) return false;
				dat.Write( pBytes, 0, pBytes.Length );
				return true;
			}
		}
		/// <summary>
		/// Encodes with the same default code kind that the string ReadFileAll uses, so the two
		/// round-trip.
		/// </summary>
		public static bool WriteFileAll( string pPath, string pStr, out Exception pEx, CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf )
			=> WriteFileAll( pPath, CharCode.Get( pCharCodeKind ).StrToBytes( pStr ), out pEx );
		/// <summary>
		/// Returns null when pPath is not a directory. A true pRecursion becomes an unlimited
		/// depth. A false one becomes depth 1, which lists the direct entries of pPath, including
		/// subdirectories, without their contents. Disposing the Enable at the end restores the
		/// form.
		/// </summary>
		public static FInfo SrhFile( string pPath, bool pRecursion = true, string pExt = ""
				, Form pForm = null, Button pBtnStop = null, string pStopMsg = ""
				, char pDelimiter = '\\' ) {
			if( ! IsDirectory( pPath, out Exception _ ) ) return null;
			using( ToolForm.Enable enable = new ToolForm.Enable( pForm, pBtnStop, pStopMsg ) ) {
				return SrhFile( enable, pPath, pRecursion ? int.MaxValue: 1, pExt, pDelimiter );
			}
		}
		private static FInfo SrhFile( ToolForm.Enable pEnable, string pPath, int pRecursion, string pExt, char pDelimiter ) {
			// Checked at every entry, this call both pumps messages and ends the walk. Once stop
			// is confirmed, every later call returns null, so each parent keeps only the children
			// built so far.
			if( pEnable.IsClickBtnStop() ) return null;
			FInfo finfo;
			try {
				// Any failure while reading the timestamps drops this entry by returning null.
				finfo = new FInfo( pPath, IsDirectory( pPath, out Exception _ )
						, File.GetCreationTime( pPath ), File.GetLastWriteTime( pPath ), pDelimiter );
			} catch {
				return null;
			}
			if( ! finfo.IsDirectory ) {
				// An empty pExt keeps every file. Otherwise the match is case-sensitive, so "txt"
				// skips "A.TXT". Directories are never filtered, so empty directories stay in the
				// tree.
				if( pExt != "" ) {
					// pExt goes into a regular expression as is, after a literal ".", so "txt"
					// does not match a name ending "atxt".
					if( ! Regex.IsMatch( finfo.Name, @"\." + pExt + "$" ) ) return null;
				}
			} else {
				if( pRecursion > 0 ) {
					// A bare drive such as "C:" gets a trailing backslash so that the drive root
					// is listed, not the current directory on that drive.
					if( pPath[pPath.Length - 1] == ':' ) {
						pPath += @"\";
					}
					IEnumerable<string> pathAry;
					try {
						// A directory that cannot be listed is dropped from its parent entirely,
						// rather than kept without children.
						pathAry = Directory.EnumerateFileSystemEntries( pPath );
					} catch {
						return null;
					}
					foreach( string path in pathAry ) {
						// Each level passes pRecursion - 1, so a child that arrives with 0 is kept
						// but not expanded.
						FInfo work = SrhFile( pEnable, path, pRecursion - 1, pExt, pDelimiter );
						if( work != null ) {
							finfo.LowInfos.Add( work );
						}
					}
				}
			}
			return finfo;
		}
		/// <summary>
		/// Returns null both for a missing file, with pEx coming from IsFile, and for a failed
		/// read.
		/// </summary>
		public static DateTime? GetWriteTime( string pPath, out Exception pEx ) {
			if( ! IsFile( pPath, out pEx ) ) return null;
			DateTime dat;
			try {
				dat = File.GetLastWriteTime( pPath );
			} catch( Exception e ) {
				pEx = e;
				return null;
			}
			return dat;
		}
		public static long? GetFileLen( string pPath, out Exception pEx ) {
			if( ! IsFile( pPath, out pEx ) ) return null;
			long? dat;
			try {
				dat = new System.IO.FileInfo( pPath ).Length;
			} catch( Exception e ) {
				pEx = e;
				return null;
			}
			return dat;
		}
		/// <summary>
		/// Creates the file, or truncates an existing one to zero length, and closes the handle at
		/// once so the file is not left open.
		/// </summary>
		public static bool MakeFile( string pPath, out Exception pEx ) {
			pEx = null;
			try {
				File.Create( pPath ).Close();
			} catch( Exception e ) {
				pEx = e;
				return false;
			}
			return true;
		}
		/// <summary>
		/// Returns false with the not-found exception when pPath is missing or is a directory.
		/// </summary>
		public static bool DeleteFile( string pPath, out Exception pEx ) {
			if( !IsFile( pPath, out pEx ) ) return false;
			try {
				File.Delete( pPath );
			} catch( Exception e ) {
				pEx = e;
				return false;
			}
			return true;
		}
		/// <summary>
		/// The file goes to the Recycle Bin instead of being removed, and the shell shows a dialog
		/// only on error.
		/// </summary>
		public static bool FileToDustBox( string pPath, out Exception pEx ) {
			if( ! IsFile( pPath, out pEx ) ) return false;
			try {
				FileSystem.DeleteFile( pPath, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin );
			} catch( Exception e ) {
				pEx = e;
				return false;
			}
			return true;
		}
		[DllImport( "kernel32.dll", CharSet = CharSet.Unicode )]
		static extern bool MoveFileEx( string SrcFile, string DestFile, int MoveFlags );
		public static bool DeleteFileAfterReboot( string pPath )
			=> MoveFileEx( pPath, null, 4 );
		/// <summary>
		/// With bUp false an existing target stays in place, so File.Move throws and that error
		/// comes back in pEx.
		/// </summary>
		public static bool MoveFile( string pFrom, string pTo, out Exception pEx, bool bUp = true ) {
			if( ! IsFile( pFrom, out pEx ) ) return false;
			// Any existing target other than pFrom itself is deleted first because File.Move fails
			// when the target exists; a failed delete surfaces as the Move error.
			if( bUp && ! string.Equals( pFrom, pTo, StringComparison.OrdinalIgnoreCase ) ) {
				DeleteFile( pTo, out Exception _ );
			}
			try {
				File.Move( pFrom, pTo );
			} catch( Exception e ) {
				pEx = e;
				return false;
			}
			return true;
		}
		public static bool CopyFile( string pFrom, string pTo, out Exception pEx, bool pOverwrite = true ) {
			if( ! IsFile( pFrom, out pEx ) ) return false;
			// Comparing without case keeps a copy onto the same file from deleting its source.
			// Unlike MoveFile, a failed delete of the target stops here with its own exception.
			if( pOverwrite && ! string.Equals( pFrom, pTo, StringComparison.OrdinalIgnoreCase ) ) {
				if( IsFile( pTo, out Exception _ ) ) {
					if( ! DeleteFile( pTo, out pEx ) ) return false;
				}
			}
			try {
				File.Copy( pFrom, pTo );
			} catch( Exception e ) {
				pEx = e;
				return false;
			}
			return true;
		}
		/// <summary>
		/// Loops until the random name is not an existing file. The name is returned without
		/// creating the file.
		/// </summary>
		public static string GetRndTempFileName() {
			string trgPath = Path.GetTempPath();
			MakeDirectory( trgPath, out Exception _ );
			for(; ; ) {
				string trgFile = trgPath + @"\" + Path.GetRandomFileName();
				if( ! IsFile( trgFile, out Exception _ ) ) return trgFile;
			}
		}
		/// <summary>
		/// Removes, rather than replaces, each character the platform forbids in file names. A name
		/// made only of such characters becomes empty.
		/// </summary>
		public static string CutNGFileName( string pName ) {
			foreach( char rep in Path.GetInvalidFileNameChars() ) {
				pName = pName.Replace( rep.ToString(), "" );
			}
			return pName;
		}
		/// <summary>
		/// Sorts depth first with culture-sensitive string.Compare. A file is a leaf and returns at
		/// once.
		/// </summary>
		public static void SortInfoByName( FInfo pFInfo ) {
			if( ! pFInfo.IsDirectory ) return;
			pFInfo.LowInfos.Sort( (x, y) => string.Compare( x.Name, y.Name ) );
			foreach( FInfo work in pFInfo.LowInfos ) {
				SortInfoByName( work );
			}
		}
		public static bool DspFileDialog( out string pResult, string pIniFile = "", string pIniPath = "" ) {
			pResult = "";
			using( OpenFileDialog ofDialog = new OpenFileDialog() ) {
				if( pIniFile != "" ) {
					ofDialog.FileName = pIniFile;
				}
				// Walks up from pIniPath until it finds an existing directory. GetDirectoryName
				// gives null at a root, or "" for a bare name, and either one ends the loop,
				// leaving the dialog's default folder.
				for(; pIniPath != "";) {
					if( IsDirectory( pIniPath, out Exception _ ) ) {
						ofDialog.InitialDirectory = pIniPath;
						break;
					}
					pIniPath = Path.GetDirectoryName( pIniPath );
					if( pIniPath == null ) break;
				}
				if( ofDialog.ShowDialog() != DialogResult.OK ) return false;
				pResult = ofDialog.FileName;
			}
			return true;
		}
		public static bool DspSaveDialog( out string pResult, FileFilter.Kind pFileFilterKind = FileFilter.Kind.All, string pIniFile = "", string pIniPath = "" ) {
			pResult = "";
			// Only the save dialog sets a filter; the open dialog uses none.
			SaveFileDialog sfDialog = new SaveFileDialog() {
				Filter = FileFilter.GetValue( pFileFilterKind )
			};
			using( sfDialog ) {
				if( pIniFile != "" ) {
					sfDialog.FileName = pIniFile;
				}
				if( pIniPath != "" ) {
					sfDialog.InitialDirectory = pIniPath;
				}
				if( sfDialog.ShowDialog() != DialogResult.OK ) return false;
				pResult = sfDialog.FileName;
			}
			return true;
		}
		/// <summary>
		/// On false, pEx holds a not-found exception, which is what the other members pass on as
		/// their precondition error.
		/// </summary>
		public static bool IsDirectory( string pPath, out Exception pEx ) {
			pEx = null;
			if( Directory.Exists( pPath ) ) return true;
			pEx = ErrException.GetDirectoryNotFound( pPath );
			return false;
		}
		/// <summary>
		/// CreateDirectory also creates any missing parent directories. A path that already exists
		/// returns true without calling it.
		/// </summary>
		public static bool MakeDirectory( string pPath, out Exception pEx ) {
			if( IsDirectory( pPath, out pEx ) ) return true;
			DirectoryInfo dirInfo;
			try {
				dirInfo = Directory.CreateDirectory( pPath );
			} catch( Exception e ) {
				pEx = e;
				return false;
			}
			return dirInfo.Exists;
		}
		public static bool DeleteDirectory( string pPath, out Exception pEx ) {
			if( ! IsDirectory( pPath, out pEx ) ) return false;
			try {
				// The true argument deletes all contents recursively.
				Directory.Delete( pPath, true );
			} catch( Exception e ) {
				pEx = e;
				return false;
			}
			return true;
		}
		public static bool MoveDirectory( string pFrom, string pTo, out Exception pEx ) {
			if( ! IsDirectory( pFrom, out pEx ) ) return false;
			try {
				Directory.Move( pFrom, pTo );
			} catch( Exception e ) {
				pEx = e;
				return false;
			}
			return true;
		}
		public static bool DspDirectoryDialog( out string pResult, string pIniPath = "" ) {
			pResult = "";
			using( FolderBrowserDialog fbDialog = new FolderBrowserDialog() ) {
				if( pIniPath != "" ) {
					fbDialog.SelectedPath = pIniPath;
				}
				if( fbDialog.ShowDialog() != DialogResult.OK ) return false;
				pResult = fbDialog.SelectedPath;
			}
			return true;
		}
		/// <summary>
		/// Splits at the last delimiter, so "C:\a\b.txt" gives "C:\a" and "b.txt". With no
		/// delimiter both outputs stay "" and the result is false.
		/// </summary>
		public static bool DivFullPath( string pFullPath, out string pPath, out string pFile, char pDelimiter = '\\' ) {
			pPath = "";
			pFile = "";
			int idx = pFullPath.LastIndexOf( pDelimiter );
			if( idx < 0 ) return false;
			pPath = pFullPath.Substring( 0, idx );
			pFile = pFullPath.Substring( idx + 1 );
			return true;
		}
		public static bool DivFullPath( string pFullPath, out string pPath, out string pFile, out string pExt, char pDelimiter = '\\' ) {
			pExt = "";
			if( ! DivFullPath( pFullPath, out pPath, out pFile, pDelimiter ) ) return false;
			// Splits at the last dot, so "b.tar.gz" gives "b.tar" and "gz". A name with no dot
			// keeps pExt "" and still returns true. ".git" gives an empty file part and "git".
			int idx = pFile.LastIndexOf( '.' );
			if( idx < 0 ) return true;
			pExt = pFile.Substring( idx + 1 );
			pFile = pFile.Substring( 0, idx );
			return true;
		}
	}
	public class FileFilter {
		public enum Kind { All, Text, Csv, Xlsx }
		/// <summary>
		/// Returns a "description|pattern" string for the dialog Filter property. A value outside
		/// the enum gives "".
		/// </summary>
		public static string GetValue( Kind pKind ) {
			switch( pKind ) {
				case Kind.All: return "全てのファイル (*.*)|*.*";
				case Kind.Text: return "テキストファイル (*.txt)|*.txt";
				case Kind.Csv: return "CSVファイル (*.csv)|*.csv";
				case Kind.Xlsx: return "エクセルファイル (*.xlsx)|*.xlsx";
			}
			return "";
		}
	}
	public class FInfo {
		public string Path;
		public string Name;
		public char Delimiter;
		public bool IsDirectory;
		public DateTime? CreateTime;
		public DateTime? WriteTime;
		/// <summary>
		/// A dot at index 0, as in ".gitignore", counts as part of the name, so the whole name
		/// comes back.
		/// </summary>
		public string NameBody {
			get {
				int index = Name.LastIndexOf( "." );
				if( index < 1 ) return Name;
				return Name.Substring( 0, index );
			}
		}
		public string Ext {
			get {
				int index = Name.LastIndexOf( "." );
				// A name without such a dot has no extension.
				if( index < 1 ) return "";
				return Name.Substring( index + 1 );
			}
		}
		public string FullPath => ( Path + Delimiter + Name );
		public List<FInfo> LowInfos = new List<FInfo>();
		public object Work = null;
		public FInfo( string pFullPath, bool pIsDirectory, DateTime? pCreateTime, DateTime? pWriteTime, char pDelimiter = '\\' ) {
			// A path ending in the delimiter gets an empty Name. A path with no delimiter leaves
			// both Path and Name empty.
			ToolFile.DivFullPath( pFullPath, out Path, out Name, pDelimiter );
			Delimiter = pDelimiter;
			IsDirectory = pIsDirectory;
			CreateTime = pCreateTime;
			WriteTime = pWriteTime;
		}
		/// <summary>
		/// Visits this node and then each child, depth first, passing the node and its parent (null
		/// for the root). The first non-null exception from pFunc stops the whole walk and is
		/// returned in pEx with false.
		/// </summary>
		public bool Recursion( Func<FInfo, FInfo, Exception> pFunc, out Exception pEx ) => RecursionK( pFunc, out pEx, this, null );
		private bool RecursionK( Func<FInfo, FInfo, Exception> pFunc, out Exception pEx, FInfo pFInfo, FInfo pParent ) {
			pEx = pFunc( pFInfo, pParent );
			if( pEx != null ) return false;
			foreach( FInfo lowFInfo in pFInfo.LowInfos ) {
				if( ! RecursionK( pFunc, out pEx, lowFInfo, pFInfo ) ) return false;
			}
			return true;
		}
	}
}
