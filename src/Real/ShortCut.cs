/*
 * Creates Windows shortcut (.lnk) files or reads their targets through the WSH COM object. Make
 * and GetLink each build a Com subclass inside a using block. Exec checks the extension, opens the
 * shortcut with CreateShortcut, runs the subclass's Fnc, and turns any exception into a false
 * result with the exception in pEx. Dispose then releases both COM objects.
 */
using System;
using IWshRuntimeLibrary;
using System.Runtime.InteropServices;

namespace Real
{
  public class ShortCut
  {
    public static bool Make(String pMake, String pLink, out Exception pEx)
    {
      using( MakeBody vBody = new MakeBody(pMake, pLink) )
      {
        return vBody.Exec(out pEx);
      }
    }

    public static bool GetLink(String pPath, out String pLink, out Exception pEx)
    {
      using( GetLinkBody vBody = new GetLinkBody(pPath) )
      {
        Boolean vRes = vBody.Exec(out pEx);
        // Link is read even on failure. It is null if Exec failed before Fnc ran, and it holds the
        // stored target if only the existence check failed.
        pLink = vBody.Link;
        return vRes;
      }
    }

    private abstract class Com : IDisposable
    {
      private const String Ext = "lnk";

      private const String MsgNotTarget = "ショートカットファイルではありません。";

      private readonly String Path;

      private WshShell WshShell;

      protected IWshShortcut IWshShortcut;

      public Com(String pPath) { Path = pPath; }

      public Boolean Exec(out Exception pEx)
      {
        pEx = null;

        try
        {
          if( !Path.EndsWith("." + Ext) ) { pEx = new Exception(MsgNotTarget); return false; }

          WshShell = new WshShell();

          IWshShortcut = (IWshRuntimeLibrary.IWshShortcut)WshShell.CreateShortcut(Path);

          return Fnc();
        }
        catch( Exception vEx ) { pEx = vEx; return false; }
      }

      public abstract Boolean Fnc();

      public void Dispose()
      {
        // Final release frees each COM reference at once rather than waiting for the garbage
        // collector. The null checks cover an Exec that failed before creating them.
        if( IWshShortcut != null && Marshal.IsComObject(IWshShortcut) ) { Marshal.FinalReleaseComObject(IWshShortcut); }

        if( WshShell != null && Marshal.IsComObject(WshShell) ) { Marshal.FinalReleaseComObject(WshShell); }
      }
    }

    private class MakeBody : Com
    {
      private readonly String Link;

      public MakeBody(String pPath, String pLink) : base(pPath) { Link = pLink; }

      public override Boolean Fnc()
      {
        IWshShortcut.TargetPath = Link;

        IWshShortcut.Save();

        return true;
      }
    }

    private class GetLinkBody : Com
    {
      public String Link;

      public GetLinkBody(String pPath) : base(pPath) { }

      public override Boolean Fnc()
      {
        Link = IWshShortcut.TargetPath;

        // A target that is neither an existing file nor an existing directory counts as failure,
        // with no exception in pEx.
        if( !ToolFile.IsFile(Link, out Exception vEx) && !ToolFile.IsDirectory(Link, out vEx) ) { return false; }

        return true;
      }
    }
  }
}
