/*
 * Draws the protractor overlay. Its model is a base segment whose midpoint is the center, plus a
 * needle at Radius from the center, turned by Angle from the base direction; the button sits
 * halfway along the needle. Style sizes and colors are read in the constructor, icons and labels
 * are created in AddedToLayer, and the icons are disposed in RemovedFromLayer. Draw works in
 * screen coordinates, painting base, dots, needle, two shaded sectors labeled with the angle and
 * its supplement, the state button and, in Draw state, a pencil tip.
 */
using Common.Core.UI;
using Geometry.Core.Calc;
using Geometry.Core.Painters;
using Geometry.Core.Formatters;
using Geometry.Core.Style;
using Geometry.Core.Model;

namespace Geometry.Core.UI.Objects
{
	public class ProtractorObject : GraphLayerObjectBase
	{
    /// <summary>
    /// Needle behaviour. The controller's tap handling relies on this declaration order, Move,
    /// Draw, Resize, when it cycles states.
    /// </summary>
    public enum State { Move, Draw, Resize }

    private INativeImage _moveIcon;
    private INativeImage _drawIcon;
    private INativeImage _resizeIcon;
		private uint _color;
		private uint _buttonColor;
    private double _width;
    /// <summary>
    /// _markRadius is the smaller sector radius; the other sector is drawn 1.5 times larger.
    /// </summary>
    private double _markRadius;
    private double _buttonRadius;
    private double _pencilHeight;
    private double _pencilWidth;
    private ITextLabel _angleLabel1;
    private ITextLabel _angleLabel2;

    public ProtractorObject(IMobileStyleManager styles, GraphPaper paper)
		{
			_width = styles.GetNumberStyle("protractor", "thickness");
      _markRadius = styles.GetNumberStyle("protractor", "markRadius");
      _buttonRadius = styles.GetNumberStyle("protractor", "buttonRadius");
      _pencilHeight = styles.GetNumberStyle("protractor", "pencilHeight");
      _pencilWidth = styles.GetNumberStyle("protractor", "pencilWidth");
      _color = (uint)styles.GetColorStyle("theme.protractor", "color");
			_buttonColor = (uint)styles.GetColorStyle("theme.protractor", "buttonColor");
		}

		public double BaseStartX { get; set; }

		public double BaseStartY { get; set; }

		public double BaseEndX { get; set; }

		public double BaseEndY { get; set; }

		/// <summary>
		/// Midpoint of the base; for example, ends (2,0) and (6,4) give (4,2).
		/// </summary>
		public double CenterX
		{
			get { return (BaseStartX + BaseEndX) / 2; }
		}

		public double CenterY
		{
			get { return (BaseStartY + BaseEndY) / 2; }
		}

		/// <summary>
		/// Needle tip in logical units. With center (0,0), Radius 2, base angle 0 and Angle π/2, it
		/// is (0,2), and the button lies at half that distance, (0,1).
		/// </summary>
		public double NeedleX
		{
			get { return CenterX + Radius * System.Math.Cos(BaseAngle + Angle); }
		}

		public double NeedleY
		{
			get { return CenterY + Radius * System.Math.Sin(BaseAngle + Angle); }
		}

		public double ButtonX
		{
			get { return CenterX + Radius * System.Math.Cos(BaseAngle + Angle) / 2; }
		}

		public double ButtonY
		{
			get { return CenterY + Radius * System.Math.Sin(BaseAngle + Angle) / 2; }
		}

    /// <summary>
    /// Direction of the base from start to end; Angle is added to it to aim the needle.
    /// </summary>
    public double BaseAngle
    {
      get
      {
        return GeometryTools.calcSegmentAngle(BaseStartX, BaseStartY, BaseEndX, BaseEndY);
      }
    }

    public double Angle { get; set; }

    public double Radius { get; set; }

    public ProtractorObject.State NeedleState { get; set; }

    /// <summary>
    /// Icons and labels come from the layer's paper view, so they are created once the object is on
    /// a layer.
    /// </summary>
    public override void AddedToLayer(IGraphLayer layer)
		{
			base.AddedToLayer(layer);
      _moveIcon = LoadImage(NativeImageKind.CompassMoveIcon);
      _drawIcon = LoadImage(NativeImageKind.CompassDrawIcon);
      _resizeIcon = LoadImage(NativeImageKind.CompassResizeIcon);
      _angleLabel1 = Paper.View.LabelFactory.newInstance();
      _angleLabel1.Style.Color = _color;
      _angleLabel2 = Paper.View.LabelFactory.newInstance();
      _angleLabel2.Style.Color = _color;
		}

		/// <summary>
		/// Disposes only the icons; the labels are left as they are.
		/// </summary>
		public override void RemovedFromLayer(IGraphLayer aLayer)
		{
			if (_moveIcon != null)
			{
				_moveIcon.Dispose();
			}
			if (_drawIcon != null)
			{
				_drawIcon.Dispose();
			}
			if (_resizeIcon != null)
			{
				_resizeIcon.Dispose();
			}
			_moveIcon = null;
			_drawIcon = null;
			_resizeIcon = null;
			base.RemovedFromLayer(aLayer);
		}

		public override void Draw(IGraphics g, ICoordinateConverter converter)
		{
      // A positive vertical direction makes directionRatio -1, which mirrors the sector angles and
      // label offsets computed below.
      bool isTop = g.VerticalDirection > 0;
      double angle = Angle;
      double lineWidth = _width;

      double startX = converter.LogicalXToScreenRound(BaseStartX);
      double startY = converter.LogicalYToScreenRound(BaseStartY);
      double endX = converter.LogicalXToScreenRound(BaseEndX);
      double endY = converter.LogicalYToScreenRound(BaseEndY);
      // Base direction is measured in screen space, so it already reflects the converter's axis
      // orientation.
      double angle1 = GeometryTools.calcSegmentAngle(startX, startY, endX, endY);

      g.LineStyle(lineWidth, _color, 1, false, null, CapsStyle.Round, JointStyle.Round);
      g.MoveTo(startX, startY);
      g.LineTo(endX, endY);

      double x = converter.LogicalXToScreenRound(CenterX);
      double y = converter.LogicalYToScreenRound(CenterY);

      double dotX = x;
      double dotY = y;
      double dotSize = 1;
			PainterUtils.drawStyledPoint(g, dotX, dotY, PointStyle.Circle, _color, 0, lineWidth, dotSize, 
				false, 1, 0, 0);

      g.MoveTo(dotX, dotY);

      x = converter.LogicalXToScreenRound(NeedleX);
      y = converter.LogicalYToScreenRound(NeedleY);

      double pencilPointX = x;
      double pencilPointY = y;

      // The needle line is drawn only outside Draw state, where the pencil marks the tip instead;
      // the dash is reset to solid afterwards.
      if (NeedleState != State.Draw)
      {
        if (NeedleState == State.Draw )
        {
          g.SetLineDash(LineStyle.Dot, _width);
        }
        else
        {
          g.SetLineDash(LineStyle.Solid, _width);  
        }

        g.LineTo(x, y);
        g.SetLineDash(LineStyle.Solid, _width);
      }

      if (NeedleState == State.Move || NeedleState == State.Resize)
      {
        PainterUtils.drawStyledPoint(g, x, y, PointStyle.Circle, _color, 0, lineWidth, dotSize,
				false, 1, 0, 0);
      }

      PainterUtils.drawStyledPoint(g, startX, startY, PointStyle.Circle, _color, 0, lineWidth, dotSize, 
				false, 1, 0, 0);

      PainterUtils.drawStyledPoint(g, endX, endY, PointStyle.Circle, _color, 0, lineWidth, dotSize,
				false, 1, 0, 0);

      // Labels show |Angle| and its supplement in degrees; for example, an Angle of -60° gives 60
      // and 120.
      _angleLabel1.Text = FormatterUtil.formatAngle(GeometryTools.toDegree(System.Math.Abs(Angle)));
      _angleLabel2.Text = FormatterUtil.formatAngle(180 - GeometryTools.toDegree(System.Math.Abs(Angle)));

      // The acute sector is drawn larger and fainter. With _markRadius 20 and |Angle| 40°, the
      // first sector uses radius 30 at 0.2 opacity and the second uses radius 20 at 0.4.
      double radius1 = 3 * _markRadius / 2;
      bool fillFirst = System.Math.Abs(angle) < System.Math.PI / 2;
      double radius = fillFirst ? radius1 : _markRadius;
      bool direction = angle > 0;

      g.LineStyle(1, _color, 1, false, null, CapsStyle.Round, JointStyle.Round);
      g.BeginFill(_color, fillFirst ? 0.2 : 0.4);
      g.MoveTo(dotX, dotY);
      double directionRatio = isTop ? -1 : 1;
      // The first sector spans from the base direction to the needle direction.
      g.LineTo(dotX + radius * System.Math.Cos(angle1), dotY + radius * System.Math.Sin(angle1), true);
      g.AddArc(dotX, dotY, radius, angle1, angle1 - angle * directionRatio, direction);
      g.LineTo(dotX, dotY, true);
      g.FillPath(FillMode.FillStroke);
      
      Size halfTextSize = g.MeasureText(_angleLabel1);
      // Each label sits outside its arc by half the larger text dimension, along the sector's
      // bisector.
      double l = radius + System.Math.Max(halfTextSize.Width, halfTextSize.Height) / 2;
      x = dotX + l * System.Math.Cos(angle1 - directionRatio * angle / 2);
      y = dotY + l * System.Math.Sin(angle1 - directionRatio * angle / 2);

      g.DrawText(x - halfTextSize.Width / 2, y - directionRatio * halfTextSize.Height / 2, _angleLabel1);

      radius = fillFirst ? _markRadius : radius1;
      g.BeginFill(_color, fillFirst ? 0.4 : 0.2);
      g.MoveTo(dotX, dotY);
      g.LineTo(dotX + radius * System.Math.Cos(angle1 - directionRatio * angle),
        dotY + radius * System.Math.Sin(angle1 - directionRatio * angle), true);
      // The second sector runs from the needle to the reversed base direction, covering the
      // supplementary angle.
      g.AddArc(dotX, dotY, radius, angle1 - angle * directionRatio, angle1 - System.Math.PI * directionRatio, direction);
      g.LineTo(dotX, dotY, true);
      g.FillPath(FillMode.FillStroke);

      // Label direction for the second sector, chosen by the sign of Angle.
      double angle2 = direction ? angle1 - (angle + System.Math.PI) / 2 * directionRatio : angle1 + (System.Math.PI - angle) / 2 * directionRatio;
      halfTextSize = g.MeasureText(_angleLabel2);
      l = radius + System.Math.Max(halfTextSize.Width, halfTextSize.Height) / 2;
      x = dotX + l * System.Math.Cos(angle2);
      y = dotY + l * System.Math.Sin(angle2);

      g.DrawText(x - halfTextSize.Width / 2, y - directionRatio * halfTextSize.Height / 2, _angleLabel2);

      // The button shows the icon for the current NeedleState.
      x = converter.LogicalXToScreenRound(ButtonX);
      y = converter.LogicalYToScreenRound(ButtonY);

      INativeImage icon = null;
      switch( NeedleState )
      {
        case State.Draw:
          icon = _drawIcon;
          break;
        case State.Move:
          icon = _moveIcon;
          break;
        case State.Resize:
          icon = _resizeIcon;
          break;
      }

      if( icon != null )
      {
        DrawButton(g, x, y, icon);
      }

      if (NeedleState == State.Draw)
      {
        DrawPencilPoint(g, pencilPointX, pencilPointY, dotX, dotY);
      }
    }

    private INativeImage LoadImage(NativeImageKind kind)
    {
      return getLayer().getPaper().View.LoadImage(kind);
    }

    private void DrawButton(IGraphics g, double x, double y, INativeImage icon)
    {
      // Coordinates are floored to whole pixels before the circle and icon are drawn.
      x = System.Math.Floor(x);
      y = System.Math.Floor(y);
      g.BeginFill(_buttonColor, 0.5);
      g.LineStyle(1, _buttonColor, 1, false, null, CapsStyle.Round, JointStyle.Round);
      g.DrawCircle(x, y, _buttonRadius, false);
      g.EndFill();
      if (icon != null)
      {
        double left = System.Math.Floor(x - icon.Size.Width/ 2);
        double top = System.Math.Floor(y - icon.Size.Height / 2);
        // The icon fills a rect centered on the button.
        g.DrawRect(left, top, icon.Size.Width, icon.Size.Height, true);
        g.FillImagePath(icon);
      }
    }

    /// <summary>
    /// Draws a filled pencil whose tip is at the start point and whose body points toward the end
    /// point. It widens over pencilHeight to ±pencilWidth and ends at three times pencilHeight;
    /// height 10 and width 4 give shoulders 10 px out and a back edge 30 px out, 8 px across.
    /// </summary>
    private void DrawPencilPoint(IGraphics aGraphics, double startX, double startY, double endX, double endY)
    {
      double pencilSize = _pencilHeight;
      double width = _pencilWidth;
      double angle1 = GeometryTools.calcSegmentAngle(startX, startY, endX, endY);
      double x1 = startX + pencilSize * System.Math.Cos(angle1);
      double y1 = startY + pencilSize * System.Math.Sin(angle1);
      double temp = pencilSize * 3;
      endX = startX + temp * System.Math.Cos(angle1);
      endY = startY + temp * System.Math.Sin(angle1);
      aGraphics.LineStyle(1, _color, 1, true, "normal", CapsStyle.None, JointStyle.Miter);
      aGraphics.BeginFill(_color, 1);
      aGraphics.MoveTo(startX, startY);
      aGraphics.LineTo(x1 + width * System.Math.Cos(angle1 + System.Math.PI / 2), y1 + width * System.Math.Sin(angle1 + System.Math.PI / 2), true);
      aGraphics.LineTo(endX + width * System.Math.Cos(angle1 + System.Math.PI / 2), endY + width * System.Math.Sin(angle1 + System.Math.PI / 2), true);
      aGraphics.LineTo(endX + width * System.Math.Cos(angle1 - System.Math.PI / 2), endY + width * System.Math.Sin(angle1 - System.Math.PI / 2), true);
      aGraphics.LineTo(x1 + width * System.Math.Cos(angle1 - System.Math.PI / 2), y1 + width * System.Math.Sin(angle1 - System.Math.PI / 2), true);
      aGraphics.LineTo(startX, startY, true);
      aGraphics.FillPath(FillMode.Fill);
      // Restores the round-cap line style after the miter-joined pencil outline.
      aGraphics.LineStyle(1, _color, 1, false, "normal", CapsStyle.Round, JointStyle.Round);
    }
	}
}
