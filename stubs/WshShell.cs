// Stand-in for the Windows Script Host shell object (IWshRuntimeLibrary.WshShell), a COM object
// that is not on these machines. A shortcut file it saves holds the target path as its text, the
// stand-in's own content rather than Windows' .lnk format.
using System.IO;

namespace IWshRuntimeLibrary
{
	public class WshShell
	{
		/// <summary>ショートカットを開く（ファイルがなければ新規）</summary>
		public object CreateShortcut(string pPathLink) => new WshShortcut(pPathLink);
	}

	class WshShortcut : IWshShortcut
	{
		public string FullName { get; }

		public string TargetPath { get; set; } = "";

		public WshShortcut(string pPathLink)
		{
			FullName = pPathLink;
			if (File.Exists(pPathLink))
			{
				TargetPath = File.ReadAllText(pPathLink);
			}
		}

		public void Save() => File.WriteAllText(FullName, TargetPath);
	}
}
