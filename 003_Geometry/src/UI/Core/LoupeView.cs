/*
 * A circular magnifier view that measures itself as a square of side 2·(radius + border). When an
 * image with a bitmap is set, it draws a border disc and, over it, a disc of the given radius
 * filled with the bitmap. The bitmap is shifted so the pixel at Image.X, Image.Y falls on the
 * view's top-left. The owner sets Image and calls Invalidate to refresh.
 */
using Android.Content;
using Android.Views;
using Android.Graphics;

namespace Geometry.UI.Core
{
    public class LoupeView : View
    {
        public LoupeView(Context context, float radius, float border)
            : base(context)
        {
            Image = null;
            _radius = radius;
            _border = border;
            _borderPaint = new Android.Graphics.Paint();
            _borderPaint.AntiAlias = true;
            // The border colour comes from the loupeBorder resource. The paint fills, so the
            // border is the ring of the outer disc left showing around the inner one.
            _borderPaint.Color = Context.Resources.GetColor(Resource.Color.loupeBorder);
            _borderPaint.SetStyle(Paint.Style.Fill);
        }

        float _radius;
        float _border;
        Paint _borderPaint;

        Matrix _shaderMatrix = new Matrix();
        Paint _bitmapPaint = new Paint { AntiAlias = true };

        #region Public

        public NativeImage Image
        {
            get;
            set;
        }

        public float Radius
        {
            get
            {
                return _radius;
            }
        }

        #endregion

        #region Overridden

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // The parent's measure specs are overridden. For radius 50 and border 2 the view is
            // 104×104.
            SetMeasuredDimension((int)(2 * (_radius + _border)), (int)(2 * (_radius + _border)));
        }

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            // With no image or no bitmap nothing is drawn, and the view stays transparent.
            if (Image != null && Image.Bitmap != null)
            {
                canvas.DrawCircle(_radius + _border, _radius + _border, _radius + _border, _borderPaint);
                // Repeat tiling means any part of the circle that reaches past the bitmap's edges
                // shows wrapped-around pixels.
                var shader = new BitmapShader(Image.Bitmap, Shader.TileMode.Repeat, Shader.TileMode.Repeat);
                _shaderMatrix.SetTranslate(-Image.X, -Image.Y);
                shader.SetLocalMatrix(_shaderMatrix);
                _bitmapPaint.SetShader(shader);
                canvas.DrawCircle(_radius + _border, _radius + _border, _radius, _bitmapPaint);
            }
        }

        #endregion
    }
}
