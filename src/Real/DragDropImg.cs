/*
 * Shows a dropped image file in a PictureBox. When a drag enters, Drag decodes the first existing
 * dropped file and allows a copy only if decoding succeeds. Drop then puts that decoded bitmap
 * into the box and raises Completed with the file path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Real
{
  public class DragDropImg : DragDropBase
  {
    public delegate void CompletedEventHandler(object sender, DragDropImgEventArgs e);
    public event CompletedEventHandler Completed;

    /// <summary>
    /// FilePath and Bitmap carry the result of Drag over to the later Drop.
    /// </summary>
    private String FilePath;

    private Bitmap Bitmap;

    public DragDropImg(PictureBox pPictureBox) : base(pPictureBox, DragDropType.File) {}

    protected override void Drag(Object sender, DragEventArgs e)
    {
      e.Effect = DragDropEffects.None;

      FilePath = "";
      // Reset here so an earlier rejected drag leaves no stale image or path behind. An image that
      // was decoded but not dropped is disposed.
      if( Bitmap != (Control as PictureBox).Image ) { Bitmap?.Dispose(); }
      Bitmap = null;

      if( !GetPath(e, out string vPath) ) { return; }

      // A null result means the file is not a readable image, so the effect stays None and the
      // drop is refused.
      Bitmap = ToolDsp.GetBmp(vPath);
      if( Bitmap == null ) { return; }

      e.Effect = DragDropEffects.Copy;

      FilePath = vPath;
    }

    protected override void Drop(Object sender, DragEventArgs e)
    {
      (Control as PictureBox).Image = Bitmap;

      Completed?.Invoke(this, new DragDropImgEventArgs(FilePath));
    }
  }

  public class DragDropImgEventArgs : EventArgs
  {
    public String FilePath;

    public DragDropImgEventArgs(String pFilePath) { FilePath = pFilePath; }

  }
}
