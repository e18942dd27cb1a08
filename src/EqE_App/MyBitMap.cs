/*
 * MySystemImage is a stack element that holds an image. It stores the image at construction, then
 * fixes its size, and it never compares equal to anything. MyBitMap keeps two CoreGraphics CGImage
 * references, a plain one and one with the cursor, exposed through read/write properties.
 * ClearBitmaps disposes whichever images exist, nulls both references and forces a garbage
 * collection. Both constructors start with no images.
 */
using System;

using CoreGraphics;

namespace EqE_App {
  using static System.Math;
  using static Dynamics;
  using static DebugStuff.Global;
  using static DebugStuff.MyDebug;

  public class MySystemImage : MyStack {
    public MySystemImage(string indent, string name, object image, MyRectangle rect,
                    bool read_only = false
                    ) :
      base(indent += "Image: ", name, rect, read_only, eStkDir.Random, eHorzAlign.Center, eVertAlign.Center ) 
    {
      myType.SetBit(bClassType.myStack);
      DPrint($"{indent}  In constructor for {namedPtr}");
      // The image is set before Set_fixed_Size is called.
      setImage(indent, image);
      Set_fixed_Size(indent);
    }

    // -------------------------------------------------------------------
    // ------------------------------- isEqualTo -------------------------
    // -------------------------------------------------------------------
    public override bool isEqualTo(string indent, MyBase n) {
      // Returns false for any argument, including this same object.
      return false;
    }
  }

  public class MyBitMap {

    CGImage _theBitMap,
            _theBitMap_wCursor;

    public void ClearBitmaps(string indent) {
      DPrint($"{indent} Clear Bitmaps");
      // Each image is disposed only if present, so calling this twice in a row is harmless.
      if (_theBitMap != null) _theBitMap.Dispose();
      if (_theBitMap_wCursor != null) _theBitMap_wCursor.Dispose();

      _theBitMap = null;
      _theBitMap_wCursor = null;
      // After both references are dropped, a full collection is forced and waited on.
      GC.Collect();
      GC.WaitForFullGCComplete();
    }

    // -------------------------------------------------------------------
    // ------------------------------- Access To -------------------------
    // -------------------------------------------------------------------
    public CGImage Bitmap {
      get { return _theBitMap; }
      set { _theBitMap = value; }
    }
    /// <summary>
    /// Returns the plain bitmap, the same object as Bitmap, not the cursor version.
    /// </summary>
    public CGImage ToImage() { return _theBitMap; }

    public CGImage Bitmap_wCursor {
      get { return _theBitMap_wCursor; }
      set { _theBitMap_wCursor = value; }
    }

    // -------------------------------------------------------------------
    // ------------------------------- Set_Bitmaps -----------------------
    // -------------------------------------------------------------------
    public void Set_Bitmaps(string indent) {
    }

    // -------------------------------------------------------------------
    // ------------------------------- Cons ------------------------------
    // -------------------------------------------------------------------
    public MyBitMap(string indent) {
      DPrint($"{indent}");

      _theBitMap = null;
    }

    public MyBitMap(string indent, object layout_owner, string name, MySize size) {
      DPrint($"{indent}{Dynamics.NamedPtr(layout_owner)}         size: {size.ToString()}");

      _theBitMap = null;
      _theBitMap_wCursor = null;
    }
  }
}
