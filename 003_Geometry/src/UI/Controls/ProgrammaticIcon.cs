/*
 * Base for icons drawn in code. The constructor sizes a square of 32 units scaled by the static
 * Ratio, allocates an ARGB bitmap with a canvas, binds a CanvasGraphics to that canvas and calls
 * Render. Render sets the default stroke (Width in the icon Color) and then hands control to the
 * subclass Draw, whose paths land in Bitmap. Subclasses reach the surface only through Graphics
 * and size their shapes from IconSize, Width and BorderPadding.
 */
using Android.Graphics;
using Geometry.UI.Core;
using Geometry.Core.Painters;
using System.Drawing;

namespace Geometry.UI.Controls
{
    /// <summary>
    /// Иконка, которая рисуется в коде из набора фундаментальных фигур
    /// </summary>
    public abstract class ProgrammaticIcon
    {
        #region Construction

        public ProgrammaticIcon()
        {
            // Ratio is read once here, so it must be set before any icon is built; with Ratio 1.5
            // the icon and bitmap are 48×48.
            Size = new SizeF(32 * Ratio, 32 * Ratio); 
            Color = 0x000000;
            HighlightColor = 0xff;

            _bitmap = Android.Graphics.Bitmap.CreateBitmap((int)Size.Width, (int)Size.Height, Bitmap.Config.Argb8888);
            _canvas = new Canvas(_bitmap);
            _graphics = new CanvasGraphics();
            _graphics.Context = _canvas;

            // Render runs inside the base constructor, so a subclass Draw executes before the
            // subclass constructor body. Draw must not depend on state that body sets.
            Render();
        }

        #endregion

        #region Properties

        public SizeF Size { get; protected set; }
        public uint Color { get; set; }
        public uint HighlightColor { get; set; }

        public Bitmap Bitmap { get { return _bitmap; }}

        protected float Width { get { return 2 * Ratio; }}
        protected float IconSize { get { return Size.Width; }}
        protected float BorderPadding { get { return 1 * Ratio; }}

        #endregion

        #region Drawing

        /// <summary>
        /// Draws over whatever the bitmap already holds, since nothing here clears it. Calling it
        /// again after changing Color paints on top of the earlier strokes.
        /// </summary>
        public void Render()
        {
            _graphics.LineStyle(Width, Color, 1, false);
            Draw();
        }

        protected abstract void Draw();
        protected IGraphics Graphics { get { return _graphics; }}

        #endregion

        #region Utils

        /// <summary>
        /// Fills a highlight dot of radius Width + 1 at (x, y) in HighlightColor with a zero-width
        /// outline. That stroke setting stays in effect for later drawing.
        /// </summary>
        protected void RenderPointAt(double x, double y)
        {
            Graphics.LineStyle(0, HighlightColor);
            var w = Width + 1;
            Graphics.BeginFill(HighlightColor, 1);
            Graphics.DrawCircle(x, y, w);
            Graphics.EndFill();
        }

        #endregion

        #region Private

        private CanvasGraphics _graphics;
        private Android.Graphics.Bitmap _bitmap;
        private Canvas _canvas;

        #endregion

        #region Static

        /// <summary>
        /// Scale factor shared by every icon. Size, Width and BorderPadding all scale with it.
        /// </summary>
        public static float Ratio = 1;

        #endregion
    }
}
