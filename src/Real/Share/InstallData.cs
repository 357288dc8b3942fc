/*
 * Records what an install put on the machine (a system name, installed paths, a main executable
 * and two registry key lists) in a data file, and later uses that record to remove the installed
 * files. Load and Save both walk one shared BinaryFile through the same field order, so the two
 * methods must change together. DelFile deletes listed files before directories and returns how
 * many file deletions failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Real;

namespace Share
{
	public class InstallData
	{
		//Public
		public string SysName;
		public List<string> Installs = new List<string>();
		public string MainExe = "";
		public List<string>	RegKeysUsr = new List<string>();
		public List<string>	RegKeysPC  = new List<string>();
		//Private
		const string FileName = "InstallData.dat";
		readonly string Dir;
		readonly BinaryFile BinaryFile = new BinaryFile(CharCodeKind.ShiftJis_CrLf);
		public InstallData(string pDir = "")
		{
			// An empty pDir falls back to the folder holding the running assembly, so the data
			// file sits beside the executable.
			if(pDir == "")
			{
				pDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			}
			Dir  = pDir;
		}
		public bool Load()
		{
			if(!BinaryFile.Load(GetFilePath(), out var ex))
			{
				// On a read failure the error is shown to the user and no fields are changed.
				MessageBox.Show(ex.Message);
				return false;
			}
			SysName  = BinaryFile.GetNext();
			// This count decides how many of the following strings belong to Installs; the read
			// order mirrors Save exactly.
			var cnt = BinaryFile.GetNext<int>();
			Installs.Clear();
			for(int i=0; i<cnt; i++)
			{
				Installs.Add(BinaryFile.GetNext());
			}
			MainExe = BinaryFile.GetNext();
			LoadRegKeys(RegKeysUsr);
			LoadRegKeys(RegKeysPC);
			return true;
		}
		public bool Save(out Exception pEx)
		{
			BinaryFile.Add(SysName);
			BinaryFile.Add(Installs.Count);
			foreach(var install in Installs)
			{
				BinaryFile.Add(install);
			}
			BinaryFile.Add(MainExe);
			SaveRegKeys(RegKeysUsr);
			SaveRegKeys(RegKeysPC);
			if(!BinaryFile.Save(GetFilePath(), out pEx))
			{
				return false;
			}
			return true;
		}

		//[public関連]
		public int DelFile(Bar pBar)
		{
			// The data file itself is appended to Installs so it is deleted along with the
			// installed files.
			Installs.Add(GetFilePath());
			int failCnt = 0;
			//ファイル削除
			foreach(var item in Installs)
			{
				if(ToolFile.IsFile(item, out var ex))
				{
					pBar.Value++;
					if(!ToolFile.DeleteFile(item, out ex))
					{
						if(ToolSys.IsAdministrator())
						{
							ToolFile.DeleteFileAfterReboot(item);
						}
						failCnt++;
					}
				}
			}
			//ディレクトリ削除
			foreach(var dir in Installs)
			{
				// Directories are tried only after all files, so listed files inside them are
				// already gone.
				if(ToolFile.IsDirectory(dir, out var ex))
				{
					pBar.Value++;
					if(!ToolFile.DeleteDirectory(dir, out ex))
					{
						// A directory that fails to delete is scheduled for removal on reboot and,
						// unlike files, is not counted in the result.
						ToolFile.DeleteFileAfterReboot(dir);
					}
				}
			}
			return failCnt;
		}

		//[private関連]
		string GetFilePath() => Dir + "\\" + FileName;
		void LoadRegKeys(List<string> pRegKeys)
		{
			var cnt = BinaryFile.GetNext<int>();
			pRegKeys.Clear();
			for(int i=0; i<cnt; i++)
			{
				pRegKeys.Add(BinaryFile.GetNext());
			}
		}
		/// <summary>
		/// Sorting longest first puts, for example, "A\B\C" before "A\B"; it reorders the caller's
		/// list in place.
		/// </summary>
		void SaveRegKeys(List<string> pRegKeys)
		{
			pRegKeys.Sort((x, y) => {return y.Length - x.Length; } );//レジストリが深い位置にあるほど削除を優先する
			BinaryFile.Add(pRegKeys.Count);
			foreach(var item in pRegKeys)
			{
				BinaryFile.Add(item);
			}
		}
	}
}
