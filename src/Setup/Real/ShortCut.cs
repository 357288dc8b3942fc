/*
 * Creates a shortcut file that points at a target, or reads the target back from one, through the
 * Windows Script Host COM objects. Each public entry point builds a Com subclass inside a using
 * block and calls Exec. Exec checks the extension, creates the shell and shortcut objects, and
 * then runs the subclass's Fnc. Dispose releases both COM objects when the using block ends.
 */
using System;
using System.Runtime.InteropServices;
using IWshRuntimeLibrary;

namespace Real {
	public class ShortCut {
		public static bool Make( string pMake, string pLink, out Exception pEx ) {
			using( MakeBody a = new MakeBody( pMake, pLink ) ) {
				return a.Exec( out pEx );
			}
		}
		public static bool GetLink( string pPath, out string pLink, out Exception pEx ) {
			using( GetLinkBody a = new GetLinkBody( pPath ) ) {
				bool r = a.Exec( out pEx );
				pLink = a.Link;
				return r;
			}
		}
		/// <summary>
		/// Fnc may touch IWshShortcut only after Exec has created it. Exec catches any exception
		/// from the COM calls or from Fnc and returns it through pEx along with false.
		/// </summary>
		private abstract class Com: IDisposable {
			private const string Ext = "lnk";
			private const string MsgNotTarget = "ショートカットファイルではありません。";

			private readonly string Path;
			private WshShell WshShell;
			protected IWshShortcut IWshShortcut;
			public abstract bool Fnc();
			public Com( string pPath ) {
				Path = pPath;
			}
			public bool Exec( out Exception pEx ) {
				pEx = null;
				try {
					// The check is ordinal-free EndsWith on ".lnk" and runs before any COM object
					// exists, so a rejected path leaves Dispose with nothing to release.
					if( ! Path.EndsWith( "." + Ext ) ) {
						pEx = new Exception( MsgNotTarget );
						return false;
					}
					WshShell = new WshShell();
					IWshShortcut = WshShell.CreateShortcut( Path );
					return Fnc();
				} catch( Exception e ) {
					pEx = e;
					return false;
				}
			}
			public void Dispose() {
				if( IWshShortcut != null ) {
					Marshal.FinalReleaseComObject( IWshShortcut );
				}
				if( WshShell != null ) {
					Marshal.FinalReleaseComObject( WshShell );
				}
			}
		}
		private class MakeBody: Com {
			private readonly string Link;
			public MakeBody( string pPath, string pLink ): base( pPath ) {
				Link = pLink;
			}
			public override bool Fnc() {
				IWshShortcut.TargetPath = Link;
				IWshShortcut.Save();
				return true;
			}
		}
		private class GetLinkBody: Com {
			public string Link;
			public GetLinkBody( string pPath ): base( pPath ) {}
			public override bool Fnc() {
				Link = IWshShortcut.TargetPath;
				// The result is false when the stored target is neither an existing file nor an
				// existing directory. Link still holds that target and GetLink passes it out, but
				// pEx stays null in that case.
				if( ToolFile.IsFile( Link, out Exception r ) ) {
				} else if( ToolFile.IsDirectory( Link, out r ) ) {
				} else return false;
				return true;
			}
		}
	}
}
