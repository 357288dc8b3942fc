/*
 * Image helpers: load an image file into a standalone Bitmap, capture and save a screen rectangle,
 * and resize a bitmap. Resizing copies the source pixels into a byte buffer and maps each target
 * pixel onto the block of source pixels it overlaps, on a grid fine enough for both sizes. Each of
 * the four bytes in that block is then reduced to one value, either by average or by most frequent
 * value. Get stores its options and both buffers in static fields that GetByte and its helpers
 * read, so those helpers work only after Get has set them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Real
{
  public class ToolDsp
  {
    /// <summary>
    /// A new list is built on every read, so one caller's changes never reach other callers.
    /// </summary>
    public static List<String> ImgExt { get { return new List<String>() { "bmp", "gif", "jpeg", "png" }; } }

    public static Bitmap GetBmp(String pPath)
    {
      try
      {
        // The image is copied into a new Bitmap so the file can be closed before returning; any
        // failure to open or decode gives null.
        using (FileStream vFile = File.OpenRead(pPath))
        {
          using (Image vImage = Image.FromStream(vFile, false, false))
          {
            return new Bitmap(vImage);
          }
        }
      }
      catch { return null; }
    }

    public static Bitmap GetScreenShot(Int32 pLeft, Int32 pTop, Int32 pRight, Int32 pBottom, out Exception pEx)
    {
      pEx = null;
      Bitmap vBitmap = null;

      try
      {
        // Right and bottom are exclusive: left 100 and right 300 give a width of 200.
        vBitmap = new Bitmap(pRight - pLeft, pBottom - pTop);

        using (Graphics vGrp = Graphics.FromImage(vBitmap))
        {
          vGrp.CopyFromScreen(pLeft, pTop, 0, 0, vBitmap.Size);

          return vBitmap;
        }
      }
      catch (Exception vEx) { vBitmap?.Dispose(); pEx = vEx; return null; }
    }

    public static Boolean SaveScreenShot(String pPath, Int32 pLeft, Int32 pTop, Int32 pRight, Int32 pBottom, out Exception pEx)
    {
      try
      {
        using (Bitmap vBitmap = GetScreenShot(pLeft, pTop, pRight, pBottom, out pEx))
        {
          if (vBitmap == null) { return false; }

          ImageFormat vFormat = null;

          // The format follows the path's ending, compared case-insensitively and without checking
          // for a dot, so "shot.PNG" saves as Png.
          if (pPath.EndsWith("bmp", StringComparison.OrdinalIgnoreCase)) { vFormat = ImageFormat.Bmp; }
          if (pPath.EndsWith("gif", StringComparison.OrdinalIgnoreCase)) { vFormat = ImageFormat.Gif; }
          if (pPath.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase)) { vFormat = ImageFormat.Jpeg; }
          if (pPath.EndsWith("png", StringComparison.OrdinalIgnoreCase)) { vFormat = ImageFormat.Png; }

          vBitmap.Save(pPath, vFormat);

          return true;
        }
      }
      catch (Exception vEx) { pEx = vEx; return false; }
    }

    public static Bitmap GetScreenShotAll(out Exception pEx) { return GetScreenShot(0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, out pEx); }

    public static Boolean SaveScreenShotAll(String pPath, out Exception pEx) { return SaveScreenShot(pPath, 0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, out pEx); }

    public static class ChgImgSize
    {
      /// <summary>
      /// Buffers hold 4 bytes per pixel (32bppArgb) with no row padding, so Stride is Width*4.
      /// Width 3 gives a stride of 12.
      /// </summary>
      private class Info
      {
        public Int32 Width;
        public Int32 Height;

        public Int32 Stride { get { return Width * 4; } }
        public Int32 Size { get { return Stride * Height; } }

        public Int32 RateWidth;
        public Int32 RateHeight;

        public Byte[] Bytes;

        public Info(Int32 pWidth, Int32 pHeight)
        {
          Width  = pWidth;
          Height = pHeight;

          Bytes = new Byte[Size];
        }
      }

      private static Boolean Avg;

      private static Boolean NoMiddle;

      private static Info Before;

      private static Info After;

      /// <summary>
      /// When pBar is given, its MaxValue is set to the target height and its Value advances once
      /// per target row.
      /// </summary>
      public static Bitmap Get(Bitmap pBitmap, Int32 pWidth, Int32 pHeight, Bar pBar = null, Boolean pAvg = true, Boolean pNoMiddle = false)
      {
        Avg       = pAvg;
        NoMiddle  = pNoMiddle;

        Before = new Info(pBitmap.Width, pBitmap.Height);

        BitmapData vBitsBefore = pBitmap.LockBits(new Rectangle(0, 0, Before.Width, Before.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

        Marshal.Copy(vBitsBefore.Scan0, Before.Bytes, 0, Before.Size);

        pBitmap.UnlockBits(vBitsBefore);

        After = new Info(pWidth, pHeight);

        // Both sizes are scaled to their least common multiple so that source and target pixels
        // map onto whole units. Widths 4 and 6 give an LCM of 12, Before.RateWidth 3 and
        // After.RateWidth 2.
        Int32 vLcm = ToolMath.GetLcm(Before.Width, After.Width);
        Before.RateWidth = vLcm / Before.Width;
        After.RateWidth  = vLcm / After.Width;

        vLcm = ToolMath.GetLcm(Before.Height, After.Height);
        Before.RateHeight = vLcm / Before.Height;
        After.RateHeight  = vLcm / After.Height;

        if( pBar != null ) { pBar.MaxValue = After.Height; }

        for( Int32 vIdxA = 0; vIdxA < After.Height; vIdxA++ )
        {
          if( pBar != null ) { pBar.Value = vIdxA; }

          for( Int32 vIdxB = 0; vIdxB < After.Width; vIdxB++ )
          {
            for( Int32 vIdxC = 0; vIdxC < 4; vIdxC++ )
            {
              // Each of the four bytes of a pixel is computed on its own from the same block of
              // source pixels.
              After.Bytes[vIdxA * After.Stride + vIdxB * 4 + vIdxC] = GetByte(vIdxA, vIdxB, vIdxC);
            }
          }
        }

        if( pBar != null ) { pBar.Value = After.Height; }

        // The source is read as 32bppArgb whatever its format, so the new bitmap uses that format
        // and the same 4-byte layout.
        Bitmap vAfterBitmap = new Bitmap(After.Width, After.Height, PixelFormat.Format32bppArgb);

        BitmapData vBitsAfter = vAfterBitmap.LockBits(new Rectangle(0, 0, After.Width, After.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

        Marshal.Copy(After.Bytes, 0, vBitsAfter.Scan0, After.Bytes.Length);

        vAfterBitmap.UnlockBits(vBitsAfter);

        return vAfterBitmap;
      }

      private static Byte GetByte(Int32 pRow, Int32 pCol, Int32 pKind)
      {
        Byte vResultByte = GetByteMake(pRow, pCol, pKind);

        // Any value below 255 becomes 0, so only fully-on or fully-off bytes remain.
        if (NoMiddle)
        {
          if (vResultByte <  255) { vResultByte =   0; }
          else                    { vResultByte = 255; }
        }

        return vResultByte;
      }

      private static Byte GetByteMake(Int32 pRow, Int32 pCol, Int32 pKind)
      {
        Byte vResultByte = 0;

        // Target row pRow covers LCM units pRow*After.RateHeight through
        // (pRow+1)*After.RateHeight-1, and dividing by Before.RateHeight gives the source rows in
        // that span. With rates 2 and 3, target row 1 covers units 2 to 5, which are source rows 0
        // and 1. Every target pixel gets at least one source pixel.
        Int32 vRowBefMin = pRow * After.RateHeight / Before.RateHeight;
        Int32 vRowBefMax = ((pRow + 1) * After.RateHeight - 1) / Before.RateHeight;

        Int32 vColBefMin = pCol * After.RateWidth / Before.RateWidth;
        Int32 vColBefMax = ((pCol + 1) * After.RateWidth - 1) / Before.RateWidth;

        // Histogram of the chosen byte over the source block, indexed by byte value.
        Int32[] vByteCnts = new Int32[256];

        for( Int32 vIdxA = vRowBefMin; vIdxA <= vRowBefMax; vIdxA++ )
        {
          for( Int32 vIdxB = vColBefMin; vIdxB <= vColBefMax; vIdxB++ )
          {
            vByteCnts[Before.Bytes[vIdxA * Before.Stride + vIdxB * 4 + pKind]]++;
          }
        }

        if( Avg ) { return GetByteMakeAvg(vByteCnts); }

        Int32 vCntMax   = 0;
        Boolean vTie = true;

        for( Int32 vIdx = 0; vIdx <= 255; vIdx++ )
        {
          // vTie ends true when a later value reaches the current highest count; a strictly higher
          // count clears it.
          if( vCntMax < vByteCnts[vIdx] ) { vCntMax = vByteCnts[vIdx]; vResultByte = (Byte)vIdx; vTie = false; }
          else if(    vCntMax == vByteCnts[vIdx] ) { vTie = true; }
        }

        if( !vTie ) { return vResultByte; }

        // On a tie, only the most frequent values are kept and averaged: counts of 2 for 10 and 2
        // for 20 give 15.
        for( Int32 vIdx = 0; vIdx <= 255; vIdx++ )
        {
          if( vByteCnts[vIdx] < vCntMax ) { vByteCnts[vIdx] = 0; }
        }

        return GetByteMakeAvg(vByteCnts);
      }

      private static Byte GetByteMakeAvg(Int32[] pByteCnts)
      {
        Int32 vSum   = 0;
        Int32 vTotal = 0;

        for( Int32 vIdx = 0; vIdx <= 255; vIdx++ )
        {
          vSum   += pByteCnts[vIdx];
          vTotal += pByteCnts[vIdx] * vIdx;
        }

        // Count-weighted mean, rounded down: one 10 and three 20s give 70 / 4 = 17. vSum is at
        // least 1 because every block holds at least one pixel.
        return (Byte)(vTotal / vSum);
      }
    }
  }
}
