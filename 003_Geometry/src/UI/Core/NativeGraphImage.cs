/*
 * Shows an ImageGraphObject as an Android ImageView on the GraphPaperView. Init builds the view
 * from a Bitmap in ImageObject, centred on screen, or from decoded Data bytes. The bitmap is
 * capped at 2048 px, fitted to the screen through _defaultScale, inserted into its layer, and
 * encoded as PNG into Data if Data is empty. UpdateDisplay reapplies the image matrix when the
 * user scale changes, and reinserts the view when its layer changes. The constructor subscribes to
 * the paper's ObjectSelected and Dispose unsubscribes; a tap on this image opens a menu to select,
 * restack or delete it.
 */
using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Linq;
using Geometry.Core.UI;
using Common.Core.UI;
using Geometry.Core.Events;
using Geometry.Core.Model;
using Point = Geometry.Core.Model.Point;
using Size = Common.Core.UI.Size;

namespace Geometry.UI.Core
{
    /// <summary>
    /// Android implementation of an image on the canvas.
    /// </summary>
    class NativeGraphImage : NativeControl, INativeGraphImage
    {
        GraphPaperView _view;
        ImageGraphObject _object;
        float _scale; // Additional user scaling down (for preview when dragging)
        float _defaultScale = 1; // Fixed scale imposed initially when the image is larger than the screen
        /// <summary>
        /// Holds the layer the view was last inserted into. UpdateDisplay compares against it so
        /// the view is reinserted only when the layer changes.
        /// </summary>
        GraphLayerLocation _location;
        ImageView _imageView;

        /// <summary>
        /// If either side is longer than this, the bitmap is scaled down proportionally before
        /// display.
        /// </summary>
        private const int MaxBitmapSize = 2048;

        public NativeGraphImage(GraphPaperView view)
            : base(null)
        {
            _view = view;
            // The handler stays attached to the paper until Dispose removes it.
            _view.Paper.ObjectSelected += OnObjectSelected;
        }

        public override void Dispose()
        {
            _view.Paper.ObjectSelected -= OnObjectSelected;
            base.Dispose();
        }

        /// <summary>
        /// Select, UpdateDisplay and MoveTo need the ImageView that this method creates.
        /// </summary>
        public void Init(ImageGraphObject obj)
        {
            _object = obj;

            // Only an in-memory image is centred on screen. Images decoded from bytes keep their
            // stored origin.
            if (_object.ImageObject != null)
            {
                InitWithObject(_object.ImageObject, _object.LayerLocation, true);
            }
            else
            {
                InitWithBytes(_object.Data, _object.LayerLocation);
            }
        }

        public void Select(bool selected)
        {
            _object.Selected = selected;
            if (selected)
            {
                // A darkening tint of semi-transparent blue marks the selection.
                _imageView.SetColorFilter(new Android.Graphics.Color(0, 0, 255, 100), PorterDuff.Mode.Darken);
            }
            else
            {
                _imageView.ClearColorFilter();
            }
        }

        public void UpdateDisplay(double scale, GraphLayerLocation location)
        {
            if (_imageView != null)
            {
                Select(_object.Selected);
                // _scale is 0 until the first call, so the matrix is always built once. After that
                // it is rebuilt only when compareNumbers reports the scale differs. Writing back
                // Position rebuilds the layout params with the new scaled size. For example, a
                // 2048×682 bitmap on a 1080-wide screen has _defaultScale 0.527, and at scale 0.5
                // it measures 540×179.
                if (_scale == 0 || !Geometry.Core.Calc.GeometryTools.compareNumbers(_scale, scale))
                {
                    // x/y get reset if pivot moves
                    var p = Position;
                    _scale = (float)scale;
                    _imageView.PivotX = 0;
                    _imageView.PivotY = 0;
                    Matrix matrix = new Matrix();
                    matrix.PostScale(TotalScale, TotalScale);
                    _imageView.ImageMatrix = matrix;

                    Position = p;
                }

                if (_location != location)
                {
                    _location = location;
                    _view.InsertImage(this, _location);
                }
            }
        }

        public void MoveLayerUp()
        {
            var location = _object.LayerLocation;
            if (location != GraphLayerLocation.Top)
            {
                var p = Position;
                // Moves to the next enum value unless the image is already Top. The position is
                // read before InsertImage and written back after it, so the view gets layout
                // params at the object's origin.
                location = (GraphLayerLocation)((int)location + 1);
                _view.InsertImage(this, location);
                _object.LayerLocation = location;
                Position = p;
            }
        }

        public void MoveLayerDown()
        {
            var location = _object.LayerLocation;
            if (location != GraphLayerLocation.Bottom)
            {
                var p = Position;
                location = (GraphLayerLocation)((int)location - 1);
                _view.InsertImage(this, location);
                _object.LayerLocation = location;
                Position = p;
            }
        }

        /// <summary>
        /// Removes the object from the paper inside a new undo command, then drops both the bitmap
        /// object and the encoded bytes.
        /// </summary>
        public void Delete()
        {
            var cmd = new Common.Core.UndoRedo.UndoRedoCommand();
            _view.Paper.RemoveObject(_object, cmd);

            // Dispose
            if (_object.ImageObject != null)
            {
                _object.ImageObject = null;
            }

            _object.Data = null;
        }

        private void InitWithBytes(byte[] data, GraphLayerLocation location)
        {
            try
            {
                // If this throws, for example because Data is null, the error is swallowed and
                // _imageView is never created, so UpdateDisplay and MoveTo do nothing.
                Bitmap bmp = BitmapFactory.DecodeByteArray(data, 0, data.Length);
                InitWithObject(bmp, location, false);
            }
            catch (Exception)
            {
            }
        }

        private void InitWithObject(object image, GraphLayerLocation location, bool centerObject)
        {
            // Resets the fit so a smaller image does not inherit a previous image's downscale.
            _defaultScale = 1;

            _imageView = new ImageView(_view.Context);
            if (image is Android.Graphics.Bitmap)
            {
                // scale bitmap to either screen bounds or max texture bounds
                Bitmap bitmap = image as Bitmap;
                if (bitmap.Width > MaxBitmapSize || bitmap.Height > MaxBitmapSize)
                {
                    // For a 3000×1000 bitmap the ratio is min(0.683, 2.048) = 0.683, giving
                    // 2048×682.
                    float ratio = System.Math.Min((float)MaxBitmapSize / bitmap.Width, (float)MaxBitmapSize / bitmap.Height);
                    Bitmap newBitmap = Bitmap.CreateScaledBitmap(bitmap, (int)(ratio * bitmap.Width), (int)(ratio * bitmap.Height), false);
                    // The source is disposed only if a different bitmap came back.
                    if (bitmap != newBitmap)
                    {
                        bitmap.Dispose();
                        bitmap = newBitmap;
                    }
                }

                var metrics = _view.Context.Resources.DisplayMetrics;
                if (bitmap.Width > metrics.WidthPixels || bitmap.Height > metrics.HeightPixels)
                {
                    // The smaller of the two screen ratios keeps the aspect ratio. The matrix set
                    // here is replaced at 671, so it is _defaultScale itself that lasts, applied
                    // through TotalScale.
                    _defaultScale = System.Math.Min((float)metrics.WidthPixels / bitmap.Width, (float)metrics.HeightPixels / bitmap.Height);
                    Matrix matrixScaleDown = new Matrix();
                    matrixScaleDown.PostScale(_defaultScale, _defaultScale);
                    _imageView.ImageMatrix = matrixScaleDown;
                }

                _imageView.SetImageBitmap(bitmap);
            }

            _imageView.Focusable = false;
            View = _imageView;

            if (centerObject)
            {
                // _scale is still 0 here, so the size already includes _defaultScale. Centring
                // converts the top-left screen offset into the logical origin.
                var measured = Size;
                int width = (int)measured.Width;
                int height = (int)measured.Height;

                var sx = (_view.Paper.Converter.ScreenWidth - width) / 2.0;
                var sy = (_view.Paper.Converter.ScreenHeight - height) / 2.0;

                _object.Origin.X = _view.Paper.Converter.ScreenXToLogical(sx);
                _object.Origin.Y = _view.Paper.Converter.ScreenYToLogical(sy);
            }
            
            // _location is set before UpdateDisplay so its layer check sees no change and does not
            // insert the view a second time.
            _location = location;

            _view.InsertImage(this, location);

            _imageView.SetScaleType(ImageView.ScaleType.Matrix);
            _imageView.ImageMatrix = new Matrix();

            // Sets _scale to 1, so the matrix applies TotalScale = _defaultScale.
            UpdateDisplay(1, _location);

            // Only images that came without bytes are encoded. The stored PNG is the possibly
            // size-capped bitmap, not a screen-scaled copy.
            if (_object.Data == null)
            {
                // store the raw bitmap as data for serialization
                BitmapDrawable bitmapDrawable = _imageView.Drawable as BitmapDrawable;
                using (MemoryStream stream = new MemoryStream())
                {

                    bitmapDrawable.Bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    _object.Data = stream.ToArray();
                }
            }
        }
        /// <summary>
        /// The reported size is the bitmap size times TotalScale, not the view's laid-out size.
        /// </summary>
        public override Size Size
        {
            get
            {
                return MeasuredSize;
            }

            set
            {
                base.Size = value;
            }
        }

        /// <summary>
        /// The getter converts the object's logical origin to rounded screen pixels. The setter
        /// only places the view by its margins and does not change _object.Origin.
        /// </summary>
        public override Point Position
        {
            get
            {
                return new Point(_view.Paper.Converter.LogicalXToScreenRound(_object.Origin.X),
                                _view.Paper.Converter.LogicalYToScreenRound(_object.Origin.Y));
            }
            set
            {
                Size measured = MeasuredSize;
                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams((int)measured.Width, (int)measured.Height);
                lp.LeftMargin = (int)value.X;
                lp.TopMargin = (int)value.Y;
                View.LayoutParameters = lp;
            }
        }

        Size MeasuredSize
        {
            get {
                if (_imageView == null || _imageView.Drawable == null)
                    return base.Size;
                BitmapDrawable d = _imageView.Drawable as BitmapDrawable;
                int width = d.Bitmap.Width;
                int height = d.Bitmap.Height;
                width = (int)(width * TotalScale);
                height = (int)(height * TotalScale);
                return new Size(width, height);
            }
        }

        float TotalScale
        {
            // Before the first UpdateDisplay, _scale is 0, so only the fit-to-screen factor
            // applies.
            get { return _scale == 0 ? _defaultScale : _scale * _defaultScale; }
        }

        public void MoveTo(double x, double y)
        {
            if (_imageView != null)
            {
                Position = new Point(x, y);
            }
        }

        void OnObjectSelected(object sender, GraphSelectionEventArgs e)
        {
            // The menu opens only for this image, and only while the default instrument is active.
            // The image is dimmed to 0.6 alpha until the menu is dismissed.
            if (e.graphObject() == _object
                && _view.Paper.Instruments.IsDefaultActive)
            {
                _imageView.Alpha = 0.6f;

                // Images of Kind Image get the camera menu resource. All other kinds get
                // paste_context.
                int menuResource = (_object.Kind == ImageKind.Image) ? Resource.Menu.paste_camera_context : Resource.Menu.paste_context;

                var popup = _view.Document.CreateMenuAt((int)e.getLocalX(), (int)e.getLocalY(),
                                                        menuResource);
                popup.MenuItemClick += (object sender2, PopupMenu.MenuItemClickEventArgs e2) =>
                {
                    switch (e2.Item.ItemId)
                    {
                        case Resource.Id.paste_select:
						Select(true);
                            break;
                        case Resource.Id.paste_up:
                            MoveLayerUp();
                            break;
                        case Resource.Id.paste_down:
                            MoveLayerDown();
                            break;
                        case Resource.Id.paste_delete:
                            Delete();
                            break;
                    }
                };

                popup.DismissEvent += (object sender2, PopupMenu.DismissEventArgs e2) =>
                {
                    _imageView.Alpha = 1f;
                };

                popup.Show();
            }
        }
    }
}
