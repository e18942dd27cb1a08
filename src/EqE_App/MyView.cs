using CoreGraphics;

using static DebugStuff.MyDebug;
using static DebugStuff.Global;

namespace EqE_App
{
    /// <summary>
    /// Clipping and scaling of the drawing context. A clip can only be undone by restoring the
    /// saved graphics state, so clipGraphics saves before it clips and clearClip restores.
    /// </summary>
    public static class MyView
    {
        public static bool clipGraphics(string indent, object graphics, MyRectangle rect, MyBase myOwner = null)
        {
            CGContext g = (CGContext)graphics;
            if (g == null || rect == null) return false;
            if (APP.Debug_Paint) DPrint(sprintf("{0}clip: {1}   {2}", indent, rect.ToString(), Dynamics.NamedPtr(myOwner)));
            g.SaveState();
            g.ClipToRect(rect.cgRect());
            return true;
        }

        public static void clearClip(string indent, object graphics, MyRectangle rect, MyBase myOwner = null)
        {
            CGContext g = (CGContext)graphics;
            if (APP.Debug_Paint) DPrint(sprintf("{0}clear clip: {1}", indent, Dynamics.NamedPtr(myOwner)));
            g?.RestoreState();
        }

        /// <summary>
        /// Keeps the current clip (and the rest of the state) until pop_clipGraphics.
        /// </summary>
        public static void push_clipGraphics(string indent, object graphics)
        {
            ((CGContext)graphics)?.SaveState();
        }

        public static void pop_clipGraphics(string indent, object graphics)
        {
            ((CGContext)graphics)?.RestoreState();
        }

        public static void scaleGraphics(object graphics, float scale_w, float scale_h)
        {
            ((CGContext)graphics)?.ScaleCTM(scale_w, scale_h);
        }
    }
}
