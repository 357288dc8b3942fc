/*
 * Lets a control accept a dropped file or directory path and writes the first accepted path into
 * its Text.
 */
using System.Windows.Forms;

namespace Real
{
  public class DragDropPath : DragDropBase
  {
    public DragDropPath(Control pControl, DragDropType pDragDropType) : base(pControl, pDragDropType) {}

    protected override void Drag(object sender, DragEventArgs e)
    {
      e.Effect = DragDropEffects.None;

      if( !GetPath(e, out string vPath) ) { return; }

      e.Effect = DragDropEffects.Copy;
    }

    protected override void Drop(object sender, DragEventArgs e)
    {
      // Filtering runs again here because Drop gets only the event data, not the result of Drag.
      if( !GetPath(e, out string vPath) ) { return; }

      Control.Text = vPath;
    }
  }
}
