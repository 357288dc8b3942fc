/*
 * Base class for WinForms drop targets. The constructor turns on AllowDrop and wires the control's
 * DragEnter and DragDrop events to the subclass's Drag and Drop. Those handlers call GetPath to
 * pull the dropped file-system paths, filtered by the DragDropType given at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Real
{
  public abstract class DragDropBase
  {
    protected readonly Control Control;

    protected readonly DragDropType DragDropType;

    public DragDropBase(Control pControl, DragDropType pDragDropType)
    {
      Control = pControl;

      Control.AllowDrop = true;

      DragDropType = pDragDropType;

      pControl.DragEnter += Drag;

      pControl.DragDrop  += Drop;
    }
    /// <summary>
    /// Returns the first path accepted by the list overload; pPath is an empty string when no path
    /// is accepted.
    /// </summary>
    protected Boolean GetPath(DragEventArgs e, out String pPath)
    {
      pPath = "";

      if( !GetPath(e, out List<String> vPaths) ) { return false; }

      pPath = vPaths[0];

      return true;
    }

    protected Boolean GetPath(DragEventArgs e, out List<String> pPaths)
    {
      pPaths = new List<String>();

      if( !e.Data.GetDataPresent(DataFormats.FileDrop) ) { return false; }

      String[] vDropPaths = e.Data.GetData(DataFormats.FileDrop, false) as String[];

      foreach( String vDropPath in vDropPaths )
      {
        // File and Directory keep only existing paths of that kind; any other DragDropType value
        // adds the path unchecked.
        switch( DragDropType )
        {
        case DragDropType.File:
          if( !ToolFile.IsFile(vDropPath, out _) ) { continue; }
          break;
        case DragDropType.Directory:
          if( !ToolFile.IsDirectory(vDropPath, out _) ) { continue; }
          break;
        }
 
        pPaths.Add(vDropPath);
      }
           
      if( pPaths.Count < 1 ) { return false; }

      return true;
    }

    protected abstract void Drag(Object sender, DragEventArgs e);

    protected abstract void Drop(Object sender, DragEventArgs e);
  }
}
