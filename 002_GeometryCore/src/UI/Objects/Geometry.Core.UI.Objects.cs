/*
 * Draws the graph paper and attaches visuals to geometry objects. The visuals are a background
 * grid of lines or isometric dots, a horizontal ruler with ticks, integer labels and a metric
 * scale bar, a pointer dot, and layer entries that place native controls (an image, a vertex-count
 * stepper) or text labels. Every class draws through IGraphics and maps between logical and screen
 * coordinates with an ICoordinateConverter. Entries that own a native control create it in
 * AddedToLayer and remove it in RemovedFromLayer. Their positioning and drawing code therefore
 * checks the control for null first.
 */
using System;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.Style;
using Common.Core;
using Common.Core.UI;
using Geometry.Core.Formatters;

namespace Geometry.Core.UI.Objects {
	/// <summary>
	/// Paints an optional opaque background and then either square grid lines or isometric dots.
	/// The spacing of both depends on the current zoom. Each setter calls invalidateDisplayList
	/// only when the value actually changes.
	/// </summary>
	public class GraphPaperGrid : GraphLayerObjectBase {
		/// <summary>
		/// Zoom at or above which the line grid switches to half-unit steps drawn in two
		/// alternating shades.
		/// </summary>
		public const double BORDER_SCALE = 50;
		public const double ISOMETRIC_STEP_X = 0.5;
		public const double ISOMETRIC_STEP_Y = 0.3f;
		/// <summary>
		/// The default of 1 is replaced in the constructor by the graph.grid thickness style. It is
		/// also the pixel width of each grid-line rectangle.
		/// </summary>
		private readonly double mdGridThickness = 1;
		private readonly uint mnLightGridColor;
		private bool mbIsometricDotPaper;
		/// <summary>
		/// mdWidth and mdWidthStep are passed to PainterUtils.calcWidth to size the isometric dots.
		/// </summary>
		protected double mdWidth;
		protected double mdWidthStep;
		private bool mbShowGrid = true;
		private bool mbTransparent = true;
		private uint mnBkColor;
		private uint mnGridColor;

		/// <summary>
		/// Colors and sizes are read once from the style manager here. Afterwards only the
		/// background and grid colors can be changed, through their setters.
		/// </summary>
		public GraphPaperGrid(IMobileStyleManager aStyles) {
			mnBkColor = aStyles.GetColorStyle("theme.graph.grid", "backgroundColor");
			mnGridColor = aStyles.GetColorStyle("theme.graph.grid", "lineColor");
			mnLightGridColor = aStyles.GetColorStyle("theme.graph.grid", "lightLineColor");
			mdGridThickness = aStyles.GetNumberStyle("graph.grid", "thickness");
			mdWidth = aStyles.GetNumberStyle("painters.line", "thickness");
			mdWidthStep = aStyles.GetNumberStyle("painters.line", "thicknessStep");
		}

		public bool IsTransparent {
			get { return mbTransparent; }
			set {
				if(mbTransparent != value) {
					mbTransparent = value;
					invalidateDisplayList();
				}
			}
		}

		public uint getBackgroundColor() {
			return mnBkColor;
		}

		public void setBackgroundColor(uint anValue) {
			if(mnBkColor != anValue) {
				mnBkColor = anValue;
				invalidateDisplayList();
			}
		}


		public uint getGridColor() {
			return mnGridColor;
		}

		public void setGridColor(uint anValue) {
			if(mnGridColor != anValue) {
				mnGridColor = anValue;
				invalidateDisplayList();
			}
		}

		public bool getShowGrid() {
			return mbShowGrid;
		}

		public void setShowGrid(bool abValue) {
			if(mbShowGrid != abValue) {
				mbShowGrid = abValue;
				invalidateDisplayList();
			}
		}

		public bool getIsometricDotPaper() {
			return mbIsometricDotPaper;
		}

		public void setIsometricDotPaper(bool abValue) {
            if (mbIsometricDotPaper != abValue)
            {
                mbIsometricDotPaper = abValue;
                invalidateDisplayList();
            }
		}

	    /// <summary>
	    /// Chooses the logical spacing between grid lines from the converter's Scale. For example,
	    /// Scale 60 gives 0.5, Scale 25 gives 1, Scale 20 gives 5 (the second test is strict),
	    /// Scale 5 gives 10, and Scale 1 or less gives 50.
	    /// </summary>
	    public static double calculateGridStep(ICoordinateConverter aConverter) {
			double step = 1;
			double pixelScale = aConverter.Scale;
			if(pixelScale >= BORDER_SCALE) {
				step = ISOMETRIC_STEP_X;
			} else if(pixelScale > 20) {
				step = 1;
			} else if(pixelScale >= 10) {
				step = 5;
			} else if(pixelScale > 1) {
				step = 10;
			} else {
				step = 50;
			}
			return step;
		}

		/// <summary>
		/// The background rectangle covers the whole screen and is filled only when the grid is not
		/// transparent. The grid or dots are then drawn on top of it, unless the grid is hidden.
		/// </summary>
		public override void Draw(IGraphics graphics, ICoordinateConverter aConverter) {
			if(!mbTransparent) {
				graphics.BeginFill(mnBkColor, 1);
				graphics.DrawRect(0, 0, aConverter.ScreenWidth, aConverter.ScreenHeight, false);
				graphics.EndFill();
			}
			if(mbShowGrid) {
				if(getIsometricDotPaper()) {
					drawIsometricDotGrid(graphics, aConverter);
				} else {
					drawGridLines(graphics, aConverter);
				}
			}
		}

		/// <summary>
		/// Returns the pixel offset between the screen's top-left corner and a grid position
		/// derived with floorTo. The step is raised to at least 1, so half-unit zoom levels use
		/// whole-unit offsets.
		/// </summary>
		public Point calcGridOffset(ICoordinateConverter aConverter) {
			Point res = new Point(0, 0);
			double step = calculateGridStep(aConverter);
			if(step < 1) step = 1;
			// Vertical offset
			res.X = aConverter.ScreenXToLogical(0);
			// The logical difference between floorTo of the left-edge X and the edge itself,
			// converted to pixels on the next line.
			res.X = GeometryTools.floorTo(res.X, step) - res.X;
			res.X = res.X*aConverter.PixelScale;
			// Horizontal offset
			res.Y = aConverter.ScreenYToLogical(0);
			// For Y the remainder is taken the other way round. A positive remainder is then
			// shifted down by one step.
			res.Y -= GeometryTools.floorTo(res.Y, step);
			if(res.Y > 0) res.Y -= step;
			res.Y = res.Y*aConverter.PixelScale;
			return res;
		}

		/// <summary>
		/// Snaps the first line to a multiple of the step (at least 1) near the screen's top-left
		/// corner, then strokes vertical and then horizontal lines. For example, at PixelScale 60
		/// and step 0.5, screenStep is 30: dark whole-unit lines fall every 60 px from x0, and
		/// light half-unit lines fall every 60 px from x0 + 30.
		/// </summary>
		private void drawGridLines(IGraphics graphics, ICoordinateConverter aConverter) {
			double step = calculateGridStep(aConverter);
			double screenStep = step*aConverter.PixelScale;

			double x0 = 0;
			double y0 = 0;
			x0 = aConverter.ScreenXToLogical(0);
			x0 = GeometryTools.roundTo(x0, Math.Max(step, 1));
			x0 = aConverter.LogicalXToScreen(x0);

			y0 = aConverter.ScreenYToLogical(0);
			y0 = GeometryTools.roundTo(y0, Math.Max(step, 1));
			y0 = aConverter.LogicalYToScreen(y0);

            if (step < 1)
            {
				// Draw each second vertical line darker
				graphics.LineStyle(mdGridThickness, mnGridColor, 1, false, null, CapsStyle.None, JointStyle.Round);
				// The rectangles the helper draws between BeginFill and the following FillPath are
				// filled together in this color.
				graphics.BeginFill(mnGridColor, 1.0);
				drawVerticalLines(graphics, aConverter, x0, screenStep * 2);
				graphics.FillPath(FillMode.FillStroke);
				graphics.LineStyle(mdGridThickness, mnLightGridColor, 1, false, null, CapsStyle.None, JointStyle.Round);
				graphics.BeginFill(mnLightGridColor, 1.0);
				drawVerticalLines(graphics, aConverter, x0 + screenStep, screenStep * 2);
				graphics.FillPath(FillMode.FillStroke);
			} else {
				// Draw each vertical line darker
				graphics.LineStyle(mdGridThickness, mnGridColor, 1, false, null, CapsStyle.None, JointStyle.Round);
				graphics.BeginFill(mnGridColor, 1.0);
				drawVerticalLines(graphics, aConverter, x0, screenStep);
				graphics.FillPath(FillMode.FillStroke);
			}


            if (step < 1)
            {
				// Draw each second horizontal line darker
				graphics.LineStyle(mdGridThickness, mnGridColor, 1, false, null, CapsStyle.None, JointStyle.Round);
				graphics.BeginFill(mnGridColor, 1);
				drawHorizontalLines(graphics, aConverter, y0, screenStep * 2);
				graphics.FillPath(FillMode.FillStroke);
				graphics.LineStyle(mdGridThickness, mnLightGridColor, 1, false, null, CapsStyle.None, JointStyle.Round);
				graphics.BeginFill(mnLightGridColor, 1);
				drawHorizontalLines(graphics, aConverter, y0 + screenStep, screenStep * 2);
				graphics.FillPath(FillMode.FillStroke);
			} else {
				// Draw each horizontal line darker
				graphics.LineStyle(mdGridThickness, mnGridColor, 1, false, null, CapsStyle.None, JointStyle.Round);
				graphics.BeginFill(mnGridColor, 1);
				drawHorizontalLines(graphics, aConverter, y0, screenStep);
				graphics.FillPath(FillMode.FillStroke);
			}

		}

	    /// <summary>
	    /// Draws one thin rectangle per line, at rounded x, starting at x0. The loop bound and the
	    /// line height are both extended by two steps, so lines near the right and bottom edges
	    /// still cover the screen. The step must be positive, or the loop never advances.
	    /// </summary>
	    private void drawVerticalLines(IGraphics graphics, ICoordinateConverter aConverter, double x0, double dScreenStep) {
			double width = aConverter.ScreenWidth + 2* dScreenStep;
			double height = Math.Round(aConverter.ScreenHeight) + 2 * dScreenStep;
			for(double x = x0; x <= width; x += dScreenStep) {
				graphics.DrawRect(Math.Round(x), 0, mdGridThickness, height, true);
			}
		}
	    /// <summary>
	    /// The horizontal counterpart of drawVerticalLines, with the same two-step extension past
	    /// the bottom and right edges.
	    /// </summary>
	    private void drawHorizontalLines(IGraphics graphics, ICoordinateConverter aConverter, double y0, double dScreenStep) {
			double height = aConverter.ScreenHeight + 2 * dScreenStep;
			double width = Math.Round(aConverter.ScreenWidth) + 2 * dScreenStep;
			for(var y = y0; y <= height; y += dScreenStep) {
				graphics.DrawRect(0, Math.Round(y), width, mdGridThickness, true);
			}
		}

        /// <summary>
        /// Places dots on a triangular lattice. Columns are 0.5 logical units apart, and dots
        /// within a column are 0.6 apart. Every other column is offset by 0.3, and the column
        /// ranges are padded by one step beyond the visible area.
        /// </summary>
        private void drawIsometricDotGrid(IGraphics graphics, ICoordinateConverter aConverter)
        {
            // The dot radius follows the line-width style, multiplied by the converter's
            // ScaleDefaults.
            double radius = PainterUtils.calcWidth(mdWidth, mdWidthStep, false) * aConverter.ScaleDefaults;
            double xstart = GeometryTools.roundTo(aConverter.ScreenXToLogical(0), ISOMETRIC_STEP_X) - ISOMETRIC_STEP_X;
            double xend = GeometryTools.roundTo(aConverter.ScreenXToLogical(aConverter.ScreenWidth), ISOMETRIC_STEP_X) +
                          ISOMETRIC_STEP_X;
            // ystart comes from the bottom screen edge and yend from the top. Both are snapped to
            // multiples of 0.6 so that whole-unit columns keep a fixed vertical phase.
            double ystart = GeometryTools.roundTo(aConverter.ScreenYToLogical(aConverter.ScreenHeight), 2 * ISOMETRIC_STEP_Y);
            double yend = GeometryTools.roundTo(aConverter.ScreenYToLogical(0), 2 * ISOMETRIC_STEP_Y);

            // When the Y axis runs the other way on screen, the bottom edge maps to the larger
            // logical value, so the bounds are swapped.
            if (ystart > yend)
            {
                double tmp = ystart;
                ystart = yend;
                yend = tmp;
            }

            ystart = ystart - 2 * ISOMETRIC_STEP_Y;
            yend = yend + 2 * ISOMETRIC_STEP_Y;
            double x = 0;
            double y = 0;

            graphics.LineStyle(1, mnGridColor, 1, false, null, CapsStyle.Round, JointStyle.Round);
            // shiftRow starts true when compareNumbers reports that xstart equals its rounded
            // value. Toggling it per column keeps whole-unit columns on multiples of 0.6. For
            // example, x = 2 gets dots at ystart, ystart + 0.6, and so on, while x = 2.5 gets them
            // at ystart - 0.3, ystart + 0.3, and so on.
            bool shiftRow = GeometryTools.compareNumbers(xstart, Math.Round(xstart));
            graphics.BeginFill(mnGridColor, 1);
            for (double xi = xstart; xi <= xend; xi += ISOMETRIC_STEP_X)
            {
                double ys = shiftRow ? ystart : ystart - ISOMETRIC_STEP_Y;
                double ye = shiftRow ? yend : yend + ISOMETRIC_STEP_Y;
                x = aConverter.LogicalXToScreenRound(xi);

                for (double yi = ys; yi <= ye; yi += 2 * ISOMETRIC_STEP_Y)
                {
                    y = aConverter.LogicalYToScreenRound(yi);
                    graphics.DrawCircle(x, y, radius, true);
                }
                shiftRow = !shiftRow;
            }
            // All the dots in this loop are filled by this single FillPath.
            graphics.FillPath(FillMode.FillStroke);
        }
	}


	/// <summary>
	/// Draws the horizontal axis at logical y = 0 with tick markers and integer labels. When
	/// MetersPerUnit is positive it also draws a one-unit scale bar near the bottom-right corner.
	/// </summary>
	public class HorizontalRuler : RulerBase {
		/// <summary>
		/// Gap in pixels between the scale bar and the right and bottom screen edges, and the
		/// minimum vertical distance kept between the scale bar and the axis.
		/// </summary>
		const double ScaleOffset = 30;
		const double MinScaleWidth = 10;
		const double StrokeHeight = 5;

		/// <summary>
		/// Created on the first scale draw, added to the layer, and reused afterwards. It is hidden
		/// when the ruler is hidden or MetersPerUnit is not positive.
		/// </summary>
		private GraphTextLabel _scaleLabel;

		public HorizontalRuler(IFactory<GraphTextLabel> aLabelFactory, IMobileStyleManager aStyles)
			: base(aLabelFactory, aStyles) {
		}

		public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter) {
			base.Draw(aGraphics, aConverter);
			// The scale label is a separate layer object, so it must be hidden explicitly when the
			// ruler is off.
			if (!getShowRuler() && _scaleLabel != null) {
				_scaleLabel.Visible = false;
			}
		}

		/// <summary>
		/// Pins the axis inside the screen when y = 0 is off-screen. For example, with ScreenHeight
		/// 800 and mdThickness 2, an off-top axis is drawn at row 1. The scale bar defaults to row
		/// 770. If the axis is at row 790 it is within 30 px, so the bar moves up to 760.
		/// </summary>
		protected override void drawAxis(IGraphics aGraphics, ICoordinateConverter aConverter) {
			double rulerY = aConverter.LogicalYToScreenRound(0);
			if (rulerY < 0) {
				rulerY = Math.Round(mdThickness / 2);
			} else if (rulerY > aConverter.ScreenHeight - 1) {
				rulerY = aConverter.ScreenHeight - Math.Round(mdThickness / 2);
			}
			double scaleY = aConverter.ScreenHeight - ScaleOffset;
			if (Math.Abs(scaleY - rulerY) < ScaleOffset) {
				scaleY = rulerY - ScaleOffset;
			}

			double axisLength = aConverter.ScreenWidth - 1;

			aGraphics.DrawRect(0, rulerY - mdThickness / 2, axisLength, mdThickness, true);

			if (aConverter.MetersPerUnit > 0) {
				// The axis rectangle is filled first. The scale bar is then stroked in the marker
				// color, and a marker-colored fill is reopened afterwards.
				aGraphics.FillPath(FillMode.Fill);
				aGraphics.LineStyle(mdThickness, mnMarkerColor, 1.0, false, null, CapsStyle.Round, JointStyle.Round);

				DrawScaleAt(scaleY, aGraphics, aConverter, false);

				aGraphics.BeginFill(mnMarkerColor, 1.0);
			} else if (_scaleLabel != null) {
				_scaleLabel.Visible = false;
			}
		}

		/// <summary>
		/// The bar is exactly one logical unit long (PixelScale pixels) and ends 30 px from the
		/// right edge, with ticks of mdMarker1Size above and below both ends. For example,
		/// ScreenWidth 400 and PixelScale 50 give a bar from 320 to 370.
		/// </summary>
		private void DrawScaleAt(double scaleY, IGraphics aGraphics, ICoordinateConverter aConverter, bool isFlipped) {
			double right = aConverter.ScreenWidth - ScaleOffset;
			double scalePixelWidth = aConverter.PixelScale;
			double left = right - aConverter.PixelScale;

			double tickHeight = mdMarker1Size;

			aGraphics.MoveTo(left, scaleY - tickHeight);
			aGraphics.LineTo(left, scaleY + tickHeight);

			aGraphics.MoveTo(left, scaleY);
			aGraphics.LineTo(right, scaleY);
			aGraphics.MoveTo(right, scaleY - tickHeight);
			aGraphics.LineTo(right, scaleY + tickHeight);

			if (_scaleLabel == null) {
				_scaleLabel = mLabelFactory.newInstance();
				_scaleLabel.TextColor = mnMarkerColor; // scale label has same color as marker
				getLayer().addObject(_scaleLabel);
			}

			double metersPerPixel = aConverter.MetersPerUnit;
			// The label reads "1 : " followed by MetersPerUnit formatted as a distance.
			string label = "1 : " + FormatterUtil.formatMetersDistance(metersPerPixel);
			_scaleLabel.Text = label;
			_scaleLabel.setAxisAngle(isFlipped ? 270 : 90);
			_scaleLabel.setTextPadding(mdMarker1Size);
			_scaleLabel.Visible = true;
			// moveTo takes logical coordinates, so the bar's screen midpoint is converted back to
			// logical values.
			_scaleLabel.moveTo(aConverter.ScreenXToLogical((left + right) / 2), aConverter.ScreenYToLogical(scaleY));
		}

		/// <summary>
		/// Draws a tick at each multiple of adStep across the visible range. Whole, nonzero
		/// positions that are divisible by the label density also get a label. Label objects are
		/// reused by index after hideLabels, so labels left over from the previous draw stay hidden
		/// unless they are reused.
		/// </summary>
		protected override void drawMarkers(IGraphics aGraphics, ICoordinateConverter aConverter, double adStep) {
			double left = Math.Round(aConverter.ScreenXToLogical(0));
			double right = Math.Round(aConverter.ScreenXToLogical(aConverter.ScreenWidth));
			double markerSize = 0;
			double screenX = 0;
			double ry = 0;
			double rulerLocation = aConverter.LogicalYToScreenRound(0);
			double angle = 270;
			// Labels switch from 270 to 90 degrees when the axis lies within two large markers of
			// the screen edge on the side the labels would face. This keeps the labels on screen.
			if ((rulerLocation >= (aConverter.ScreenHeight - 2 * mdMarker10Size) && aGraphics.VerticalDirection < 0) ||
			    (rulerLocation < 2 * mdMarker10Size && aGraphics.VerticalDirection > 0)) {
				angle = 90;
			}

			// ry is the logical Y of the row where drawAxis pins an off-screen axis. Ticks and
			// labels follow that pinned position.
			if (rulerLocation < 0) {
				ry = aConverter.ScreenYToLogical(mdThickness / 2);
			} else if (rulerLocation >= aConverter.ScreenHeight) {
				ry = aConverter.ScreenYToLogical(aConverter.ScreenHeight - 1 - mdThickness / 2);
			} else {
				ry = 0;
			}
			rulerLocation = aConverter.LogicalYToScreenRound(ry);
			// Ticks stop before ScreenWidth minus twice arrowRaySize.
			double rv = aConverter.ScreenWidth - arrowRaySize(aConverter) * 2; // right visible bound
			int density = getLabelDensity(aConverter);
			int labeli = 0;
			GraphTextLabel label = null;
			int i = 0;
			hideLabels();

			// C# % keeps the sign of the dividend, so both bounds move toward zero. For example,
			// left -7 with step 5 becomes -5, and right 23 becomes 20.
			left -= left%adStep;
			right -= right%adStep;
			for(double pos = left; pos <= right; pos += adStep) {
				screenX = aConverter.LogicalXToScreenRound(pos);
				// Ticks at the exact left edge or left of the screen are skipped.
				if (screenX == 0) continue;
				if(screenX >= rv) break;
				if(screenX < 0) continue;
				markerSize = calcMarkerSize(pos, aConverter);
				aGraphics.DrawRect(screenX - mdThickness / 2, rulerLocation - markerSize, mdThickness, 2*markerSize, true);

				i = (int) pos;
				// pos == i holds only for whole positions. Zero is excluded so that the origin
				// gets no label.
				if(pos == i && i != 0 && getShowLabels() && (i%density == 0)) {
					label = getLabel(labeli);
					label.Visible = true;
					label.Text = i.ToString();
					label.moveTo(pos, ry);
					label.setAxisAngle(angle);
					label.setTextPadding(mdMarker10Size);
					++labeli;
				}
			}
		}
	}


	/// <summary>
	/// Shows an ImageGraphObject through a native image control created from the owning view. The
	/// control is moved to the object's origin, and its resulting bounds are copied back into the
	/// object's Frame.
	/// </summary>
	public class ImageObjectLayerEntry : GraphObjectLayerEntry {
		private readonly ImageGraphObject _obj;
		private INativeGraphImage _image;
		private INativeView _view;

		public ImageObjectLayerEntry(ImageGraphObject image, INativeView ownerView) :base(image, null) {
			_obj = image;
			_view = ownerView;
		}

		public override void Invalidate() {
			base.Invalidate();
			// Also asks the layer to revalidate its properties, so that the image position is
			// recomputed as well as redrawn.
			getLayer().invalidateProperties();
		}

		public override void AddedToLayer(IGraphLayer aLayer) {
			base.AddedToLayer(aLayer);
			// The control is created only once and then reused until the entry is removed from the
			// layer.
			if (_image == null) {
				_image = _view.CreateControl(NativeControlKind.Image) as INativeGraphImage;
				_image.Init(_obj);
			}
		}

		public override void RemovedFromLayer(IGraphLayer aLayer) {
			if (_image != null) {
				_view.RemoveControl(_image);
				_image = null;
			}
			base.RemovedFromLayer(aLayer);
		}

		public override void CommitProperties(ICoordinateConverter converter) {
			base.CommitProperties(converter);
			if (_image != null) {
				_image.MoveTo(converter.LogicalXToScreenRound(_obj.Origin.X), converter.LogicalYToScreenRound(_obj.Origin.Y));
				// Frame receives the control's actual on-screen position and size, not values
				// computed here.
				_obj.Frame = new Rectangle(_image.Position.X, _image.Position.Y, _image.Size.Width, _image.Size.Height);
			}
		}

		public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter) {
			if (_image != null) {
				_image.Visible = _obj.Visible;
				// The display scale is the converter's Scale divided by the object's own Scale.
				// For example, 40 / 20 gives 2. Base drawing is not called, so the native control
				// alone renders the image.
				_image.UpdateDisplay(aConverter.Scale / _obj.Scale, _obj.LayerLocation);
			}
		}
	}


	/// <summary>
	/// Places an angle label at an intersection. The two ray endpoints are read by reflection from
	/// the properties named at construction.
	/// </summary>
	public class IntersectionLabelLayerEntry : AngleLabelEntryBase {
		private string msEndField;
		private string msStartField;

		public IntersectionLabelLayerEntry(GraphObject aOwner, GraphObject aLabel, string asStartField, string asEndField,
		                                   IFactory<ITextLabel> labelFactory) 
            : base(aOwner, aLabel, labelFactory) {
			msStartField = asStartField;
			msEndField = asEndField;
		}

		protected override Point calcTextPosition(ICoordinateConverter aConverter, Size aSize, double adLeftPadding,
		                                          double adRightPadding, double adTopPadding, double adBottomPadding,
		                                          double adVertAlign) {
            IntersectionGraphObject obj = (getData() is IntersectionGraphObject) ? (IntersectionGraphObject)getData() : null;
			Point start = (Point) ReflectionTools.GetProperty(obj, msStartField);
			Point end = (Point) ReflectionTools.GetProperty(obj, msEndField);
			// a0 and a1 are the directions from the intersection to the start and end points.
			double a0 = GeometryTools.calcSegmentAngle(obj.X, obj.Y, start.X, start.Y);
			double a1 = GeometryTools.calcSegmentAngle(obj.X, obj.Y, end.X, end.Y);

			// Raises a1 by full turns until a1 >= a0, so a1 - a0 lies in [0, 2π).
			while(a1 < a0) {
				a1 += 2*Math.PI;
			}

			// we should always measure angle counter-clockwise, that's why angle might be >360.
			Point tmp = null;
			// Swapping the ends when the sweep is at least π keeps the label in the smaller angle.
			// For example, a0 = 0.5 and a1 = 0.2 become 0.5 and 6.48, a sweep of 5.98, so the ends
			// are swapped.
			if(a1 - a0 >= Math.PI) {
				// swap start and end
				tmp = start;
				start = end;
				end = tmp;
			}

			// in "landscape" state start and end are switched, and we should swap them back
			if(adVertAlign < 0) {
				tmp = start;
				start = end;
				end = tmp;
			}

			// One more than the angle-mark count is passed on, so the label clears the arcs.
			return calcAngleLabelPosition(aConverter, obj.X, obj.Y, start.X, start.Y, end.X, end.Y, (obj.AngleMarksCount+1), aSize);
		}
	}


	/// <summary>
	/// Text label for a LabelGraphObject attached to an owner object. It shows only when both the
	/// label and the owner are visible, and it can draw an arrow beside the text.
	/// </summary>
	public class LabelObjectLayerEntry : GraphTextLabel {
		private readonly LabelGraphObject mLabelObject;
        private readonly GraphObject mOwnerObject;
		private bool mbBlockInvalidate;
		private const float LineThickness = 2f;

		/// <summary>
		/// Public static and mutable, so the value is shared by every instance. With the default
		/// -2, the arrow line sits 2 px below Position.Y.
		/// </summary>
		public static float PaddingTop = -2f;

		public LabelObjectLayerEntry(GraphObject aOwner, GraphObject aLabel, IFactory<ITextLabel> labelFactory)
			: base(labelFactory) {
			mOwnerObject = aOwner;
			mLabelObject = aLabel as LabelGraphObject;
		}

		public GraphObject getData() {
			return mOwnerObject;
		}

		public LabelGraphObject getLabel() {
			return mLabelObject;
		}

		public override void Invalidate() {
			Visible = mLabelObject.Visible && mOwnerObject.Visible;
			if (Visible) {
				base.Invalidate();
			}
		}

		/// <summary>
		/// The default of 6 is replaced by the label padding style when the entry is added to a
		/// layer.
		/// </summary>
		private double padding = 6;

		public override void AddedToLayer(IGraphLayer aLayer) {
			base.AddedToLayer(aLayer);
			padding = aLayer.getStyles().GetNumberStyle("label", "padding", 6);
		}

		public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter) {
			base.Draw(aGraphics, aConverter);
			// The decoration is skipped during fast rendering, before a position is known, or when
			// the text is empty.
			if (Position != null && Visible && !aGraphics.UseFastRendering && Text.Length > 0) {
				LabelDecoration decoration = mLabelObject.Decoration;
				if (decoration == LabelDecoration.Vector) {
					// Draws a 2 px line from 2 px left of the text to 2 px right of it, then an
					// arrow point 2 px further right.
					aGraphics.LineStyle(2, mLabelObject.Color, 1, false, null, CapsStyle.Round, JointStyle.Round);
					double x = Position.X - 2;
					double y = Position.Y - PaddingTop;
					aGraphics.MoveTo(x, y);
					x = Position.X + Size.Width + 2;
					aGraphics.LineTo(x, y);
					PainterUtils.drawStyledPoint(aGraphics, x + 2, y, PointStyle.Arrow, mLabelObject.Color, 0, 1, 1, false, 1, 0, 0);
				}
			}
		}

		public override void CommitProperties(ICoordinateConverter aConverter) {
			// While this flag is set, any invalidateDisplayList calls made by the property setters
			// below are dropped. The flag is cleared before base.CommitProperties.
			mbBlockInvalidate = true;

			var style = nativeLabel.Style;
			// Styled text copies its size factor, bold, italic and underline settings into the
			// native label style.
			if (mOwnerObject is StyledTextGraphObject) {
				GraphTextFormat format = ((StyledTextGraphObject) mOwnerObject).Format;
				style.SizeFactor = format.SizeFactor;
				style.FontWeight = format.Bold ? FontWeight.Bold : FontWeight.Normal;
				style.FontStyle = format.Italic ? FontStyle.Italic : FontStyle.Normal;
				style.FontDecoration = format.Underlined ? FontDecoration.Underlined : FontDecoration.None;
			}

			style.Color = mLabelObject.Color;
			nativeLabel.Style = style;

			// A hidden label gets empty text, and Draw then skips the decoration.
			Text = mLabelObject.Visible ? mLabelObject.Text : string.Empty;
			setLocationX(mLabelObject.X);
			setLocationY(mLabelObject.Y);
			setTextPadding(padding);
			setAxisAngle(mLabelObject.AxisAngle);

			mbBlockInvalidate = false;
			base.CommitProperties(aConverter);
		}

		protected override void invalidateDisplayList() {
			if (!mbBlockInvalidate) {
				base.invalidateDisplayList();
			}
		}
	}


	/// <summary>
	/// Filled translucent circle with no outline, drawn at mdX and mdY. Those values go to
	/// DrawCircle without coordinate conversion. The setters do not invalidate.
	/// </summary>
	public class PointerObject : GraphLayerObjectBase {
		private readonly double mdRadius;
		private readonly uint mnColor;
		
		private double mdX;
		private double mdY;

		/// <summary>
		/// Fill opacity of the circle, passed to BeginFill in Draw.
		/// </summary>
		private double mdAlpha = 0.7f;

		public PointerObject(IMobileStyleManager aStyles) {
			mdRadius = aStyles.GetNumberStyle("graph", "pointerRadius", 1);
			mnColor = aStyles.GetColorStyle("theme.graph", "pointerColor");
		}

		public double getX() {
			return mdX;
		}

		public void setX(double adValue) {
			mdX = adValue;
		}

		public double getY() {
			return mdY;
		}

		public void setY(double adValue) {
			mdY = adValue;
		}

		public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter) {
			aGraphics.LineStyle(0, 0, 0, false, null, CapsStyle.Round, JointStyle.Round);
			aGraphics.BeginFill(mnColor, mdAlpha);
			aGraphics.DrawCircle(getX(), getY(), mdRadius, false);
			aGraphics.EndFill();
		}
	}


	/// <summary>
	/// Draws a regular polygon and keeps a native stepper centered on its center. Changing the
	/// stepper's value changes the polygon's vertex count.
	/// </summary>
	public class RegularPolygonLayerEntry : GraphObjectLayerEntry {
		private INativeStepper vertexStepper;
		public RegularPolygonLayerEntry(GraphObject aObject, IGraphObjectPainter aPainter) : base(aObject, aPainter) {
		}

		public override void AddedToLayer(IGraphLayer aLayer) {
			base.AddedToLayer(aLayer);
			if(vertexStepper == null) {
				// The stepper is created once. It starts at the current vertex count, and its
				// Change event forwards the new value to ChangeVertexCount.
				vertexStepper = (INativeStepper)aLayer.getPaper().View.CreateControl(NativeControlKind.VertexControl);
				if (vertexStepper != null) {
					vertexStepper.Value = Polygon.VertexCount;
					vertexStepper.Change += (sender, e) => { ChangeVertexCount(vertexStepper.Value); };
				}
			}
		}

		public override void RemovedFromLayer(IGraphLayer aLayer) {
			if (vertexStepper != null) {
				aLayer.getPaper().View.RemoveControl(vertexStepper);
				vertexStepper = null;
			}
			base.RemovedFromLayer(aLayer);
		}

		public override void Invalidate() {
			base.Invalidate();
		}

		public override void Draw(IGraphics aGraphics, ICoordinateConverter aConverter) {
			base.Draw(aGraphics, aConverter);
			// Repositioning after every draw keeps the stepper in place through pans and zooms.
			recalcPosition(aConverter);
		}

		/// <summary>
		/// Centers the stepper on the polygon center. It is shown only when ShowVertexControl is
		/// set and the stepper's top-left corner falls inside the screen. For example, a center at
		/// (100, 80) with a 60x30 stepper gives position (70, 65).
		/// </summary>
		private void recalcPosition(ICoordinateConverter aConverter) {
			if(vertexStepper == null) {
				return;
			}
			double x = aConverter.LogicalXToScreen(Polygon.Center.X);
			double y = aConverter.LogicalYToScreen(Polygon.Center.Y);
			x -= vertexStepper.Size.Width/2;
			y -= vertexStepper.Size.Height/2;

			if(Polygon.ShowVertexControl && x >= 0 && x < aConverter.ScreenWidth && y >= 0 && y < aConverter.ScreenHeight) {
				vertexStepper.Visible = Polygon.Visible;
				vertexStepper.Position = new Point(Math.Round(x),Math.Round(y));
			} else {
				vertexStepper.Visible = false;
			}
		}

		/// <summary>
		/// null when the entry's object is not a RegularPolygonGraphObject.
		/// </summary>
		private RegularPolygonGraphObject Polygon { get { return this.get_object() as RegularPolygonGraphObject; } }

		private void ChangeVertexCount(int count) {
			GraphPaperTools.ChangeVertexCount(getLayer().getPaper(), Polygon, count);
		}
	}
}
