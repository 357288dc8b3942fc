/*
 * Wraps file, directory and dialog operations in static helpers. Most of them report failure
 * through a false, null or empty return and put the exception in an out parameter instead of
 * throwing. Many operations first check that the path exists through IsFile or IsDirectory, so a
 * missing path yields the not-found exception from ErrException. SrhFile builds a tree of FInfo
 * nodes by enumerating directories recursively, checking a stop button through ToolForm.Enable
 * along the way. SortInfoByName and FInfo.Recursion then walk that tree. Text goes through
 * CharCode, which defaults to ShiftJis_CrLf.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Principal;
using Microsoft.VisualBasic.FileIO;
using System.Collections.Generic;

namespace Real
{
	public class ToolFile
	{
		//********************************************************
		// 	ファイル操作関係
		//********************************************************

		//--------------------------------------------------------
		//	ファイルが存在するかをチェックする
		//--------------------------------------------------------
		public static bool IsFile( string pPath , out Exception pEx )
		{
			pEx = null;
			if( File.Exists( pPath ) )
			{
				return true;
			}
			else
			{
				// No exception is thrown here; the not-found exception is only handed back, and
				// callers decide from the bool.
				pEx = ErrException.GetFileNotFound( pPath );
				return false;
			}
		}

		//--------------------------------------------------------
		//	ファイルをオープンする , ファイルモード , ファイルアクセス
		//--------------------------------------------------------
		public static FileStream OpenFile( string pPath , FileMode pFileMode , FileAccess pFileAccess , out Exception pEx )
		{
			pEx = null;
			try
			{
				return new FileStream( pPath , pFileMode , pFileAccess );
			}
			catch( Exception ex )
			{
				pEx = ex;
				return null;
			}
		}

		//--------------------------------------------------------
		//	ファイル内容を ReadBinary
		//--------------------------------------------------------
		public static bool ReadFileAll( string pPath , out byte[] pBytes , out Exception pEx )
		{
			pBytes = null;
			// When OpenFile fails it returns null and its exception is already in pEx; a using
			// over a null reference disposes nothing.
			using( FileStream fs = OpenFile( pPath , FileMode.Open , FileAccess.Read , out pEx ) )
			{
				if ( fs == null )
				{
					return false;
				}

				// The buffer is sized from the file length at the moment it is opened and filled
				// with a single Read call.
				byte[] xBytes = new byte[ fs.Length ];
				fs.Read( xBytes , 0 , xBytes.Length );

				pBytes = xBytes;
				return true;
			}
		}

		//--------------------------------------------------------
		//	ファイル内容を ReadString , CharCodeKind
		//--------------------------------------------------------
		public static bool ReadFileAll( string pPath , out string pStr , out Exception pEx , CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf )
		{
			// On failure pStr is left as an empty string, not null.
			pStr = "";
			byte[] xBytes;

			if ( ReadFileAll( pPath , out xBytes , out pEx ) == false )
			{ return false; }

			pStr = CharCode.Get( pCharCodeKind ).BytesToStr( xBytes , 0 , int.MaxValue );
			return true;
		}

		//--------------------------------------------------------
		//	ファイルに書き込む Binary
		//--------------------------------------------------------
		public static bool WriteFileAll( string pPath , byte[] pBytes , out Exception pEx )
		{
			// FileMode.Create truncates an existing file or creates a new one, so earlier content
			// is replaced entirely.
			using( FileStream fs = OpenFile( pPath , FileMode.Create , FileAccess.Write , out pEx ) )
			{
				if ( fs == null )
				{
					return false;
				}

				fs.Write( pBytes , 0 , pBytes.Length );
				return true;
			}
		}

		//--------------------------------------------------------
		//	ファイルに書き込む , CharCodeKind
		//--------------------------------------------------------
		public static bool WriteFileAll( string pPath , string pStr , out Exception pEx , CharCodeKind pCharCodeKind = CharCodeKind.ShiftJis_CrLf )
			=> WriteFileAll( pPath , CharCode.Get( pCharCodeKind ).StrToBytes( pStr ) , out pEx );



		//--------------------------------------------------------
		//	検索する
		//--------------------------------------------------------
		public static FInfo SrhFile( string pPath , bool pRecursion = true , string pExt = "" , Form pForm = null , Button pBtnStop = null , string pStopMsg = "" , char pDelimiter = '\\' )
		{
			// Only a directory can start a search; a file path or a missing path returns null.
			if( IsDirectory( pPath , out Exception xEx ) == false )
			{ return null; }

			using( ToolForm.Enable xEnable = new ToolForm.Enable( pForm , pBtnStop , pStopMsg ) )
			{
				// A depth of 1 enumerates only the root's entries: each child is called with 0, so
				// subdirectories appear as nodes without children.
				return ToolFile.SrhFile( xEnable , pPath , pRecursion == true ? int.MaxValue : 1 , pExt , pDelimiter );
			}
		}
		private static FInfo SrhFile( ToolForm.Enable pEnable , string pPath , int pRecursion , string pExt , char pDelimiter )
		{
			// Once a stop is reported, this entry and its subtree are left out, while entries
			// already added to parents stay in the returned tree.
			if( pEnable.IsClickBtnStop() )
			{ return null; }

			FInfo fInfo;
			try
			{
				// Any failure while reading times or splitting the path drops the entry silently.
				fInfo = new FInfo( pPath , ToolFile.IsDirectory( pPath , out Exception xTempEx ) , File.GetCreationTime( pPath ) , File.GetLastWriteTime( pPath ) , pDelimiter );
			}
			catch
			{
				return null;
			}

			if( fInfo.IsDirectory )
			{
				if( pRecursion > 0 )
				{
					// A bare drive such as "C:" means that drive's current directory on Windows,
					// so a backslash is added to list the drive root.
					if( pPath[ pPath.Length - 1 ] == ':' ) { pPath += @"\"; }
					IEnumerable<string> iString;
					try
					{
						// If a directory cannot be listed, that directory is dropped from its
						// parent together with everything below it.
						iString = Directory.EnumerateFileSystemEntries( pPath );
					}
					catch
					{
						return null;
					}

					foreach( string xPath in iString )
					{
						FInfo fInfoChild = ToolFile.SrhFile( pEnable , xPath , pRecursion - 1 , pExt , pDelimiter );
						if ( fInfoChild != null )
						{
							fInfo.LowInfos.Add( fInfoChild );
						}
					}
				}
			}
			else
			{
				if ( pExt != "" )
				{
					// pExt is inserted into a regular expression and matched case-sensitively:
					// "txt" matches "a.txt" but not "a.TXT". Directories bypass this filter, even
					// when they contain no match.
					if ( Regex.IsMatch( fInfo.Name , @"\." + pExt + "$" ) == false ) { return null; }
				}
			}

			return fInfo;
		}

		//--------------------------------------------------------
		//	ファイルの更新日時
		//--------------------------------------------------------
		public static DateTime? GetWriteTime( string pPath , out Exception pEx )
		{
			// Checking existence first means a missing file gives the not-found exception instead
			// of the placeholder time File.GetLastWriteTime returns for absent paths.
			if( ToolFile.IsFile( pPath , out pEx ) == false )
			{ return null; }

			try
			{ return File.GetLastWriteTime( pPath ); }
			catch ( Exception ex )
			{
				pEx = ex;
				return null;
			}
		}

		//--------------------------------------------------------
		//	ファイルのサイズ
		//--------------------------------------------------------
		public static long? GetFileLen( string pPath , out Exception pEx )
		{
			if( ToolFile.IsFile( pPath , out pEx ) == false )
			{ return null; }

			try
			{ return new FileInfo( pPath ).Length; }
			catch ( Exception ex )
			{
				pEx = ex;
				return null;
			}
		}
		//********************************************************

		//--------------------------------------------------------
		//	ファイルのオーナーを取得する
		//--------------------------------------------------------
		public static string GetOwner( string pPath , out Exception pEx )
		{
			pEx = null;
			try
			{ return File.GetAccessControl( pPath ).GetOwner( typeof( SecurityIdentifier ) ).Translate( typeof( NTAccount ) ).ToString(); }
			catch ( Exception ex )
			{ pEx = ex; }
			return "";
		}

		//--------------------------------------------------------
		//	空のファイルを生成する
		//--------------------------------------------------------
		public static bool MakeEmptyFile( string pPath , out Exception pEx )
		{
			pEx = null;
			try
			{ File.Create( pPath ).Close(); }
			catch ( Exception ex )
			{ pEx = ex; return false; }
			return true;
		}

		//--------------------------------------------------------
		//	ファイルを削除する
		//--------------------------------------------------------
		public static bool DeleteFile( string pPath , out Exception pEx )
		{
			if( ToolFile.IsFile( pPath , out pEx ) == false )
			{ return false; }
			try
			{
				File.Delete( pPath );
			}
			catch ( Exception ex )
			{
				pEx = ex;
				return false;
			}
			return true;
		}

		//--------------------------------------------------------
		//	ファイルをゴミ箱に移す
		//--------------------------------------------------------
		public static bool FileToDustBox( string pPath , out Exception pEx )
		{
			if( ToolFile.IsFile( pPath , out pEx ) == false )
			{ return false; }
			try
			{
				// The recycle bin path can still show an error dialog to the user, because
				// OnlyErrorDialogs is selected.
				FileSystem.DeleteFile( pPath , UIOption.OnlyErrorDialogs , RecycleOption.SendToRecycleBin );
			}
			catch ( Exception ex )
			{
				pEx = ex;
				return false;
			}
			return true;
		}

		//--------------------------------------------------------
		//	リブート後にファイルを削除する
		//--------------------------------------------------------
		[DllImport( "kernel32.dll" , CharSet = CharSet.Unicode )]
		private static extern bool MoveFileEx( string SrcFile , string DestFile , int MoveFlags );
		/// <summary>
		/// This calls MoveFileEx with a null destination and a fixed flag, and returns only its
		/// bool, without any exception detail.
		/// </summary>
		public static bool DeleteFileAfterReboot( string pPath )
			=> MoveFileEx( pPath , null , 0x00000004 );

		//--------------------------------------------------------
		//	ファイルを移動する
		//--------------------------------------------------------
		public static bool MoveFile( string pFrom , string pTo , out Exception pEx , bool bUp = true )
		{
			if( ToolFile.IsFile( pFrom , out pEx ) == false )
			{ return false; }
			// File.Move throws when pTo exists, so it is removed first unless it is pFrom itself.
			// The result is ignored; if removal fails, File.Move reports the error.
			if ( bUp == true && string.Equals( pFrom , pTo , StringComparison.OrdinalIgnoreCase ) == false )
			{
				//すでにあったら削除
				ToolFile.DeleteFile( pTo , out Exception xTempEx );
			}
			try
			{
				File.Move( pFrom , pTo );
			}
			catch ( Exception ex )
			{
				pEx = ex;
				return false;
			}
			return true;
		}

		//--------------------------------------------------------
		//	ファイルをコピーする
		//--------------------------------------------------------
		public static bool CopyFile( string pFrom , string pTo , out Exception pEx , bool pOverwrite = true )
		{
			if( ToolFile.IsFile( pFrom , out pEx ) == false )
			{ return false; }
			// Paths are compared case-insensitively. File.Copy is called without overwrite, so any
			// existing target that was not deleted, including pFrom itself, raises an exception
			// that ends up in pEx.
			if ( pOverwrite == true && string.Equals( pFrom , pTo , StringComparison.OrdinalIgnoreCase ) == false )
			{
				if( ToolFile.IsFile( pTo , out Exception xTempEx ) == true )
				{
					// A failed delete stops the copy, and its exception is returned in pEx.
					if( ToolFile.DeleteFile( pTo , out pEx ) == false )
					{
						return false;
					}
				}
			}
			try
			{
				File.Copy( pFrom , pTo );
			}
			catch ( Exception ex )
			{
				pEx = ex;
				return false;
			}
			return true;
		}

		//--------------------------------------------------------
		//	ファイルの比較を行う
		//--------------------------------------------------------
		public static int? CmpFile( string pPath1 , string pPath2 , out Exception pEx )
		{
			// Lengths decide first, so a shorter file is smaller without reading any content: with
			// 10 and 12 bytes the result is -1.
			long? lLen1 = ToolFile.GetFileLen( pPath1 , out pEx );
			if( lLen1 == null )
			{ return null; }
			long? lLen2 = ToolFile.GetFileLen( pPath2 , out pEx );
			if( lLen2 == null )
			{ return null; }

			if ( lLen1.Value < lLen2.Value ) { return -1; }
			if ( lLen1.Value > lLen2.Value ) { return 1; }

			byte [] iByte1;
			if( ReadFileAll( pPath1 , out iByte1 , out pEx ) == false )
			{ return null; }

			byte [] iByte2;
			if( ReadFileAll( pPath2 , out iByte2 , out pEx ) == false )
			{ return null; }

			// With equal lengths, the first differing byte decides as an unsigned value from 0 to
			// 255; identical content returns 0.
			for ( int i = 0 ; i < iByte1.Length ; i++ )
			{
				if ( iByte1[i] < iByte2[i] ) { return -1; }
				if ( iByte1[i] > iByte2[i] ) { return 1; }
			}

			return 0;
		}

		//--------------------------------------------------------
		//	空いているテンポラリのファイル名を作る
		//--------------------------------------------------------
		public static string GetRndTempFileName()
		{
			string iTemp = System.IO.Path.GetTempPath();
			ToolFile.MakeDirectory( iTemp , out Exception pEx );

			// Returns the first random name under which no file exists; the file itself is not
			// created here.
			while ( true )
			{
				string iFullPath = iTemp + @"\" + System.IO.Path.GetRandomFileName();
				if ( ToolFile.IsFile( iFullPath , out pEx ) == false )
				{ return iFullPath; }
			}
		}

		//--------------------------------------------------------
		//	ファイル名として使用不可能な文字を取り除く
		//--------------------------------------------------------
		public static string CutNGFileName( string pName )
		{
			// Invalid characters are removed, not replaced: "a:b?.txt" becomes "ab.txt".
			foreach ( char xChar in System.IO.Path.GetInvalidFileNameChars() )
			{
				pName = pName.Replace( xChar.ToString() , "" );
			}
			return pName;
		}

		//--------------------------------------------------------
		//	ディレクトリの中をファイル名でソートする
		//--------------------------------------------------------
		public static void SortInfoByName( FInfo pFInfo )
		{
			// Only directory nodes are sorted, each in place and at every depth, by an
			// ordinal-free culture comparison of names.
			if ( pFInfo.IsDirectory == false ) { return; }

			//このフォルダの中の項目をソートする
			pFInfo.LowInfos.Sort( ( x , y ) => string.Compare( x.Name , y.Name ) );

			//下位の Directory もソートする
			foreach ( FInfo xFInfo in pFInfo.LowInfos )
			{
				ToolFile.SortInfoByName( xFInfo );
			}
		}
		//********************************************************

		//--------------------------------------------------------
		//	ファイル選択ダイアログを表示してファイル名を返す
		//--------------------------------------------------------
		public static bool DspFileDialog( out string pResult , string pIniFile = "" , string pIniPath = "" )
		{
			pResult = "";
			using( OpenFileDialog xOpenFileDialog = new OpenFileDialog() )
			{
				if( pIniFile != "" )
				{
					xOpenFileDialog.FileName = pIniFile;
				}
				// Walks up the parent directories until an existing one is found: for a missing
				// "C:\a\b" it tries "C:\a", then "C:\". The loop stops when GetDirectoryName
				// returns null at a root or an empty string for a bare name.
				while ( pIniPath != "" )
				{
					if( ToolFile.IsDirectory( pIniPath , out Exception xTempEx ) == true )
					{
						xOpenFileDialog.InitialDirectory = pIniPath;
                        break;
					}
					pIniPath = System.IO.Path.GetDirectoryName( pIniPath );
					if( pIniPath == null )
					{
						break;
					}
				}

				if ( xOpenFileDialog.ShowDialog() != DialogResult.OK )
				{ return false; }

				pResult = xOpenFileDialog.FileName;
			}
			return true;
		}

		//--------------------------------------------------------
		//	保存用のダイアログを表示してファイル名を返す
		//--------------------------------------------------------
		public static bool DspSaveDialog( out string pResult , FileFilter.Kind pFileFilterKind = FileFilter.Kind.All , string pIniFile = "" , string pIniPath = "" )
		{
			pResult = "";
			using( SaveFileDialog xSaveFileDialog = new SaveFileDialog() { Filter = FileFilter.GetValue( pFileFilterKind ) } )
			{
				if ( pIniFile != "" )
				{
					xSaveFileDialog.FileName = pIniFile;
				}
				// Unlike the open dialog, this sets the initial directory without checking that it
				// exists.
				if ( pIniPath != "" )
				{
					xSaveFileDialog.InitialDirectory = pIniPath;
				}

				if ( xSaveFileDialog.ShowDialog() != DialogResult.OK )
				{ return false; }

				pResult = xSaveFileDialog.FileName;
			}
			return true;
		}
		//********************************************************

		//--------------------------------------------------------
		//	ディレクトリが存在するかをチェックする
		//--------------------------------------------------------
		public static bool IsDirectory( string pPath , out Exception pEx )
		{
			pEx = null;
			if( Directory.Exists( pPath ) == true )
			{ return true; }
			else
			{
				pEx = ErrException.GetDirectoryNotFound( pPath );
				return false;
			}
		}

		//--------------------------------------------------------
		//	ディレクトリを作成する
		//--------------------------------------------------------
		public static bool MakeDirectory( string pPath , out Exception pEx )
		{
			if( ToolFile.IsDirectory( pPath , out pEx ) == true )
			{ return true; }
			try
			{
				// CreateDirectory also creates any missing parent directories.
				return Directory.CreateDirectory( pPath ).Exists;
			}
			catch ( Exception ex )
			{
				pEx = ex;
				return false;
			}
		}

		//--------------------------------------------------------
		//	ディレクトリの中を含めて削除する
		//--------------------------------------------------------
		public static bool DeleteDirectory( string pPath , out Exception pEx )
		{
			if( ToolFile.IsDirectory( pPath , out pEx ) == false )
			{ return false; }
			try
			{
				// The true argument deletes all files and subdirectories as well.
				Directory.Delete( pPath , true );
			}
			catch ( Exception ex )
			{
				pEx = ex;
				return false;
			}
			return true;
		}

		//--------------------------------------------------------
		//	ディレクトリを移動する
		//--------------------------------------------------------
		public static bool MoveDirectory( string pFrom , string pTo , out Exception pEx )
		{
			if( ToolFile.IsDirectory( pFrom , out pEx ) == false )
			{ return false; }
			try
			{
				Directory.Move( pFrom , pTo );
			}
			catch ( Exception ex )
			{
				pEx = ex;
				return false;
			}
			return true;
		}
		//********************************************************

		//--------------------------------------------------------
		//	フォルダ選択ダイアログを表示する
		//--------------------------------------------------------
		public static bool DspDirectoryDialog( out string pResult , string pIniPath = "" )
		{
			pResult = "";
			using( FolderBrowserDialog xFolderBrowserDialog = new FolderBrowserDialog() )
			{
				if( pIniPath != "" )
				{ xFolderBrowserDialog.SelectedPath = pIniPath; }

				if ( xFolderBrowserDialog.ShowDialog() != DialogResult.OK )
				{ return false; }

				pResult = xFolderBrowserDialog.SelectedPath;
			}
			return true;
		}

		//--------------------------------------------------------
		//	フルパスをパスとファイルに分解する
		//--------------------------------------------------------
		public static bool DivFullPath( string pFullPath , out string pPath , out string pFile , char pDelimiter = '\\' )
		{
			pPath = "";
			pFile = "";

			// Splits at the last delimiter: "C:\a\b.txt" gives "C:\a" and "b.txt". Without a
			// delimiter it returns false with both parts empty, and a trailing delimiter gives an
			// empty file name.
			int idx = pFullPath.LastIndexOf( pDelimiter );
			if( idx < 0 ) { return false; }

			pPath = pFullPath.Substring( 0 , idx );
			pFile = pFullPath.Substring( idx + 1 );
			return true;
		}

		//--------------------------------------------------------
		//	フルパスをパスとファイルと拡張子に分解する
		//--------------------------------------------------------
		public static bool DivFullPath( string pFullPath , out string pPath , out string pFile , out string pExt , char pDelimiter = '\\' )
		{
			pExt = "";
			if( ToolFile.DivFullPath( pFullPath , out pPath , out pFile , pDelimiter ) == false )
			{
				return false;
			}

			// Only the last dot counts: "x.tar.gz" gives file "x.tar" and ext "gz". For ".env" the
			// index is 0, so the file becomes empty and the ext becomes "env", unlike FInfo.Ext.
			int idx = pFile.LastIndexOf( '.' );
			if( idx < 0 ) { return true; }

			pExt = pFile.Substring( idx + 1 );
			pFile = pFile.Substring( 0 , idx );
			return true;
		}
		//********************************************************
	}

	/// <summary>
	/// A node for one file or directory in the tree built by SrhFile; LowInfos holds its child
	/// nodes, and it is empty for files.
	/// </summary>
	public class FInfo
	{
		public string Path;
		public string Name;
		public char Delimiter;
		public bool IsDirectory;
		public DateTime? CreateTime;
		public DateTime? WriteTime;
		public List<FInfo> LowInfos = new List<FInfo>();

		public object Work = null;

		/// <summary>
		/// The full path is rebuilt from its parts; when splitting failed, Path and Name are empty
		/// and this yields just the delimiter.
		/// </summary>
		public string FullPath { get { return this.Path + this.Delimiter + this.Name; } }
		public string FullPathWithoutExt { get { return this.Path + this.Delimiter + this.NameWithoutExt; } }

		//拡張子無しの名前
		public string NameWithoutExt
		{
			get
			{
				int index = Name.LastIndexOf( "." );
				// An index of 0 means a leading dot, so ".env" keeps its full name and has an
				// empty Ext.
				if( index <= 0 ) { return Name; }
				return Name.Substring( 0 , index );
			}
		}

		//拡張子
		public string Ext
		{
			get
			{
				int index = Name.LastIndexOf( "." );
				if( index <= 0 ) { return ""; }
				return Name.Substring( index+1 );
			}
		}

		public FInfo( string pFullPath , bool pIsDirectory , DateTime? pCreateTime , DateTime? pWriteTime , char pDelimiter = '\\' )
		{
			// The split result is ignored, so a path without a delimiter leaves Path and Name
			// empty.
			ToolFile.DivFullPath( pFullPath , out this.Path , out this.Name , pDelimiter );
			this.Delimiter = pDelimiter;
			this.IsDirectory = pIsDirectory;
			this.CreateTime = pCreateTime;
			this.WriteTime = pWriteTime;
		}

		/// <summary>
		/// A pre-order walk that starts at this node with a null parent; the callback receives each
		/// node and its parent.
		/// </summary>
		public bool Recursion( Func<FInfo , FInfo , Exception> pFunc , out Exception pEx ) => this.RecursionK( pFunc , out pEx , this , null );
		private bool RecursionK( Func<FInfo , FInfo , Exception> pFunc , out Exception pEx , FInfo pFInfo , FInfo pParent )
		{
			pEx = pFunc( pFInfo , pParent );
			// A non-null exception from the callback stops the walk at once, and it is returned
			// through pEx along with false.
			if( pEx != null ) { return false; }
			foreach ( FInfo xChild in pFInfo.LowInfos )
			{
				if( this.RecursionK( pFunc , out pEx , xChild , pFInfo ) == false )
				{ return false; }
			}
			return true;
		}
	}
}
