/*
 * Helpers for WinForms controls: attaching drop handlers, walking the parent chain, and searching
 * the child tree.
 */
using System;
using System.Windows.Forms;

namespace Real
{
  public class ToolControl
  {
    /// <summary>
    /// The handler object stays alive through the control's event subscriptions, so no reference
    /// needs keeping.
    /// </summary>
    public static void SetDragDrop(Control pControl, DragDropType pDragDropType) { new DragDropPath(pControl, pDragDropType); }

    public static DragDropImg SetDragDropImg(PictureBox pPictureBox) { return new DragDropImg(pPictureBox); }

    public static Control TopParent(Control pControl)
    {
      for( ; pControl.Parent != null; pControl = pControl.Parent ) { }

      return pControl;
    }

    public static void GetDisplayPos(Control pControl, out Int32 pLeft, out Int32 pTop)
    {
      pLeft = 0;
      pTop  = 0;

      // Adds the Left and Top of the control and of each ancestor, the top form included. A button
      // at (10,20) in a panel at (5,5) on a form at (100,100) gives (115,125).
      for( ; pControl != null; pControl = pControl.Parent )
      {
        pLeft += pControl.Left;
        pTop  += pControl.Top;
      }
    }

    public static Boolean ExistFocus(Control pControl)
    {
      if( pControl.Focused ) { return true; }

      foreach( Control vControl in pControl.Controls )
      {
        if( ExistFocus(vControl) ) { return true; }
      }

      return false;
    }
  }
}
