/*
 * Queries system details. It reads the file version parts of a file or of the running assembly,
 * checks whether the current user holds the Administrator role, and finds the executable
 * associated with a file extension through the Shlwapi AssocQueryString call. The association
 * lookup calls that API twice, first to size a buffer and then to fill it.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace Real {
	public class ToolSys {
		/// <summary>
		/// An empty pPath reads the running assembly's own file. On failure all four parts stay 0
		/// and pEx holds the exception.
		/// </summary>
		public static bool GetFileVersion( out int pMajor, out int pMinor, out int pBuildNo, out int pPrivateNo
				, out Exception pEx, string pPath = "" ) {
			pMajor = 0;
			pMinor = 0;
			pBuildNo = 0;
			pPrivateNo = 0;
			pEx = null;
			FileVersionInfo ver;
			try {
				if( pPath == "" ) {
					ver = FileVersionInfo.GetVersionInfo( Assembly.GetExecutingAssembly().Location );
				} else {
					ver = FileVersionInfo.GetVersionInfo( pPath );
				}
			} catch( Exception e ) {
				pEx = e;
				return false;
			}
			pMajor = ver.FileMajorPart;
			pMinor = ver.FileMinorPart;
			pBuildNo = ver.FileBuildPart;
			pPrivateNo = ver.FilePrivatePart;
			return true;
		}
		/* Param: flags */
		private enum AssocF {
			None = 0,
			Init_NoRemapCLSID = 0x1,
			Init_ByExeName = 0x2,
			Open_ByExeName = 0x2,
			Init_DefaultToStar = 0x4,
			Init_DefaultToFolder = 0x8,
			NoUserSettings = 0x10,
			NoTruncate = 0x20,
			Verify = 0x40,
			RemapRunDll = 0x80,
			NoFixUps = 0x100,
			IgnoreBaseClass = 0x200,
			Init_IgnoreUnknown = 0x400,
			Init_FixedProgId = 0x800,
			IsProtocol = 0x1000,
			InitForFile = 0x2000,
		}

		/* Param: str */
		private enum AssocStr {
			Command = 1,
			Executable,
			FriendlyDocName,
			FriendlyAppName,
			NoOpen,
			ShellNewValue,
			DDECommand,
			DDEIfExec,
			DDEApplication,
			DDETopic,
			InfoTip,
			QuickTip,
			TileInfo,
			ContentType,
			DefaultIcon,
			ShellExtension,
			DropTarget,
			DelegateExecute,
			SupportedUriProtocols,
			Max,
		}

		[DllImport( "Shlwapi.dll", CharSet = CharSet.Auto, SetLastError = true )]
		private static extern uint AssocQueryString(
				AssocF flags,
				AssocStr str,
				string pszAssoc,
				string pszExtra,
				[Out] StringBuilder pszOut,
				[In][Out] ref uint pcchOut
		);
		/// <summary>
		/// Filled on the first call and reused for the rest of the process, so a later role change
		/// is not seen.
		/// </summary>
		private static bool? Administrator;
		public static bool IsAdministrator() {
			if( ! Administrator.HasValue ) {
				WindowsIdentity identity = WindowsIdentity.GetCurrent();
				WindowsPrincipal principal = new WindowsPrincipal( identity );
				Administrator = principal.IsInRole( WindowsBuiltInRole.Administrator );
			}
			return Administrator.Value;
		}
		public static string GetAssociation( string pExt ) {
			uint pcchOut = 0;
			// With a null buffer the call only reports the needed length in pcchOut. A zero length
			// ends the lookup with an empty string.
			_ = AssocQueryString( AssocF.Init_IgnoreUnknown, AssocStr.Executable, pExt, null, null, ref pcchOut );
			if( pcchOut == 0 ) return "";
			// The buffer gets exactly that capacity, and the second call fills it with the
			// executable path.
			StringBuilder pszOut = new StringBuilder( (int)pcchOut );
			_ = AssocQueryString( AssocF.Init_IgnoreUnknown, AssocStr.Executable, pExt, null, pszOut, ref pcchOut );
			return pszOut.ToString();
		}
	}
}
