/*
 * Positions a magnifier over the graph paper. The constructor builds a LoupeView sized from
 * resource dimensions and adds it, hidden, to the paper. Capture turns a logical point into screen
 * pixels, moves the loupe to sit above that point, and points its image at the paper's drawing
 * cache, centred on the point. One NativeImage and one layout-parameter object are reused across
 * calls.
 */
using System;
using Geometry.Core.UI;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Geometry.Core.Calc;

namespace Geometry.UI.Core
{
	public class NativeLoupe : NativeControl, INativeLoupe
	{
        public NativeLoupe(GraphPaperView paper)
            : base()
        {
            _paper = paper;
            _touchOffset = paper.Resources.GetDimension(Resource.Dimension.loupe_margin_size);
            _radius = paper.Context.Resources.GetDimension(Resource.Dimension.loupe_size);
            _border = paper.Context.Resources.GetDimension(Resource.Dimension.loupe_border_width);
            _loupe = new LoupeView(paper.Context, _radius, _border);
            View = _loupe;
            _loupe.Visibility = ViewStates.Invisible;
            var p = new RelativeLayout.LayoutParams(0, 0);
            p.Width = Android.Views.ViewGroup.LayoutParams.WrapContent;
            p.Height = Android.Views.ViewGroup.LayoutParams.WrapContent;
            paper.AddView(View, p);
        }

        float _radius;
        float _border;
        float _touchOffset;
        GraphPaperView _paper;
        NativeImage _image;
        LoupeView _loupe;

        /// <summary>
        /// -1 marks that there is no previous capture; a first capture that lands exactly on (-1,
        /// -1) is skipped.
        /// </summary>
        float _previousX = -1;
        float _previousY = -1;

        RelativeLayout.LayoutParams _p = new RelativeLayout.LayoutParams(0, 0);

        #region INativeLoupe impl

        public void Capture(double logicalX, double logicalY)
        {
            var c = _paper.Paper.Converter;
            var r = _radius;
            var x = (float)c.LogicalXToScreenRound(logicalX);
            var y = (float)c.LogicalYToScreenRound(logicalY);

            // Repeated calls at the same rounded pixel return early, without any re-layout or
            // redraw.
            if (_previousX != x || _previousY != y)
            {
                _previousX = x;
                _previousY = y;
                // Example: radius 50, border 2, touch offset 20 and point (200, 300) put the loupe
                // at (148, 178). Its 104-pixel height ends at 282, so it is centred horizontally
                // and sits above the point.
                var loupeX = (int)(x - r - _border);
                var loupeY = (int)(y - 2 * r - _touchOffset - _border);

                _p.LeftMargin = loupeX;
                _p.TopMargin = loupeY;
                _p.Width = -2;
                _p.Height = -2;
                View.LayoutParameters = _p;
                // The view is hidden while its layout and image change, then shown again after
                // Invalidate.
                _loupe.Visibility = ViewStates.Invisible;


                var size = (int)(2 * r);
                if (_image == null)
                    _image = new NativeImage();

                // If the paper's drawing cache is null, LoupeView draws nothing.
                _image.Bitmap = _paper.DrawingCache;
                // The image origin is the top-left of a 2r square centred on the point; for the
                // example above that is (150, 250) with size 100.
                _image.X = (int)(x - r);
                _image.Y = (int)(y - r);
                _image.Width = size;
                _image.Height = size;

                _loupe.Image = _image;
                _loupe.Invalidate();
                _loupe.Visibility = ViewStates.Visible;
            }
        }

        #endregion
	}
}
