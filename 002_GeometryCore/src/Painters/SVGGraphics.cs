/*
 * Renders drawing calls into SVG markup held in a caller-supplied StringBuilder. StartRender
 * clears the builder and opens the root svg element, drawing calls append elements, and EndRender
 * closes any open path and the root, after which Content returns the text. Three flags track where
 * the writer is in the markup: inside an element's start tag, inside an attribute value, and
 * inside a path whose d attribute is still open. Path-building calls grow that open d attribute
 * from the current pen position. FillPath, MoveTo, BeginFill, EndFill or Clear close it.
 */
using System;
using System.Text;
using System.Globalization;
using System.Security;
using Common.Core.UI;
using Geometry.Core.UI;

namespace Geometry.Core.Painters
{
    public class SVGGraphics: IGraphics
    {
        /// <summary>
        /// Shared output buffer; StartRender clears it, so it holds one drawing at a time.
        /// </summary>
        private StringBuilder _builder;
        private string _fontFamily;
        private float _fontSize;

        /// <summary>
        /// Fill state is set by BeginFill and used by standalone rectangles and circles and by
        /// FillPath; FillPath and EndFill reset the flag.
        /// </summary>
        private bool _isFilling;
        private UInt32 _fillColor;
        private double _fillAlpha;

        private UInt32 _strokeColor;
        /// <summary>
        /// Stroke state is set by LineStyle and written by AppendStrokeParameters for each stroked
        /// element.
        /// </summary>
        private double _strokeAlpha = 1.0f;
        private CapsStyle _strokeCaps = CapsStyle.Round;
        private JointStyle _strokeJoint = JointStyle.Round;
        /// <summary>
        /// Dash lengths are already scaled to user units; null means a solid stroke.
        /// </summary>
        private float[] _strokeDashes;

        /// <summary>
        /// Current pen position: where the next standalone line starts and where a newly opened
        /// path begins.
        /// </summary>
        private double _x;
        private double _y;

        /// <summary>
        /// _isInsideElement means a start tag is still open and may take attributes,
        /// _isAttributeStarted means an attribute value is being written without its closing quote,
        /// and _hasPath means a path element with an open d attribute exists.
        /// </summary>
        private bool _hasPath;
        private bool _isInsideElement;
        private bool _isAttributeStarted;

        public SVGGraphics(StringBuilder builder, string fontFamily, float fontSize)
        {
            _builder = builder;
            _fontFamily = fontFamily;
            _fontSize = fontSize;
            // The stroke width stays zero until LineStyle sets one.
            this.Thickness = 0;
        }

        public void StartRender(double width, double height)
        {
            // Clearing discards any previous drawing, so StartRender has to come before the other
            // drawing calls on each pass.
            _builder.Clear();
            StartElement("svg");
            AddAttribute("version", "1.1");
            AddAttribute("baseProfile", "full");
            AddAttribute("width", width);
            AddAttribute("height", height);
            AddAttribute("xmlns", "http://www.w3.org/2000/svg");
            // The root start tag is closed by hand because it encloses the other elements instead
            // of being self-closing.
            _builder.Append(">");
        }

        public void EndRender()
        {
            // An open path has to be closed before the root end tag is written.
            EndPath();
            EndElement();
            _builder.Append("</svg>");
        }

        public string Content
        {
            get
            {
                return _builder.ToString();
            }
        }

        #region IGraphics Members

        public void Clear()
        {
            // Nothing is written here; the current path is only closed, so later calls start a new
            // element.
            EndPath();
        }

        public void BeginFill(uint anColor, double adAlpha = 1)
        {
            // A fill begins a new shape, so an open path is closed first and does not receive this
            // fill colour.
            EndPath();
            _fillColor = anColor;
            _fillAlpha = adAlpha;
            _isFilling = true;
        }

        public void EndFill()
        {
            // Fill attributes go onto the element still open at this point, before that element is
            // closed.
            AppendFillParameters();
            EndPath();
            _isFilling = false;
        }

        public void LineStyle(double thickness, uint color, double alpha = 1, bool pixelHinting = false, 
                              string scaleMode = null, CapsStyle caps = CapsStyle.Round, JointStyle joints = JointStyle.Round)
        {
            this.Thickness = thickness;
            _strokeColor = color;
            _strokeAlpha = alpha;
            _strokeCaps = caps;
            _strokeJoint = joints;
        }


        public double Thickness { get; set; }

        /// <summary>
        /// The phase is not used; only the dash lengths reach stroke-dasharray.
        /// </summary>
        public void SetLineDash(double phase, float[] lengths)
        {
            _strokeDashes = lengths;
        }

        public void SetLineDash(LineStyle style, double width)
        {
            // Each dash part is multiplied by the stroke width, so parts {3, 1} at width 2 give
            // dashes {6, 2}; a style with no parts gives a solid line.
            if (style.Parts.Length > 0)
            {
                float w = (float) width;
                float[] dashes = new float[style.Parts.Length];
                for (int i = 0; i < dashes.Length; i++)
                {
                    dashes[i] = w * style.Parts[i];
                }
                _strokeDashes = dashes;
            }
            else
                _strokeDashes = null;
        }

        public void MoveTo(double x, double y)
        {
            // Moving the pen ends the current path, so the next path-building call opens a new
            // path starting with M at this point.
            _x = x;
            _y = y;
            EndPath();
        }

        public void LineTo(double x, double y, bool bBuildPath = false)
        {
            // Path mode extends the open path with an L segment, opening a path from the pen if
            // needed. Otherwise a separate line element is written from the pen to the new point
            // with the current stroke. Both modes leave the pen at the target.
            if (bBuildPath)
            {
                StartPathIfRequired();
                AppendToPath("L", x, y);
                _x = x;
                _y = y;
            }
            else
            {
                StartElement("line");
                AddAttribute("x1", _x);
                AddAttribute("y1", _y);
                AddAttribute("x2", x);
                AddAttribute("y2", y);
                AppendStrokeParameters();
                EndElement();

                _x = x;
                _y = y;
            }
        }

        public void DrawRect(double x, double y, double width, double height, bool bBuildPath = false)
        {
            if (bBuildPath)
            {
                StartPathIfRequired();
                // Each rectangle in a path is its own closed subpath: an M at one corner, then
                // edges around back to it.
                AppendToPath("M", x, y);
                AppendToPath("L", x + width, y);
                AppendToPath("L", x + width, y + height);
                AppendToPath("L", x, y + height);
                AppendToPath("L", x, y);
            }
            else
            {
                StartElement("rect");
                AddAttribute("x", x);
                AddAttribute("y", y);
                AddAttribute("width", width);
                AddAttribute("height", height);
                AppendStrokeParameters();
                // SVG fills shapes black by default, so an unfilled rectangle gets fill-opacity 0
                // and only its outline shows.
                if (_isFilling)
                    AppendFillParameters();
                else
                    AddAttribute("fill-opacity", 0);
                EndElement();
            }
        }

        public void DrawRoundRect(double x, double y, double width, double height, double radius, bool bBuildPath = false)
        {
            //not implemented here
        }

        public void DrawCircle(double x, double y, double radius, bool bBuildPath = false)
        {
            if (bBuildPath)
            {
                StartPathIfRequired();

                // SVG draws nothing for an arc whose endpoints coincide. The circle is therefore
                // traced as one large arc (flag 1) from its leftmost point to a point one unit
                // lower in y, and Z closes the remaining gap.
                AppendToPath("M", x - radius, y);
                AppendToPath("A", radius, radius, 0, 1, 0, x - radius, y - 1);
                AppendToPath("Z");
                // The pen is left at the centre.
                _x = x;
                _y = y;
            }
            else
            {
                StartElement("circle");
                AddAttribute("cx", x);
                AddAttribute("cy", y);
                AddAttribute("r", radius);
                AppendStrokeParameters();
                if (_isFilling)
                    AppendFillParameters();
                else
                    AddAttribute("fill-opacity", 0);
                EndElement();
            }
        }

        public void AddArc(double x, double y, double radius, double startAngle, double endAngle, bool clockWise)
        {
            StartPathIfRequired();
            // Angles are in radians. The arc starts at the centre plus radius times the cos and
            // sin of startAngle. An M is written only when that point differs from the pen, so an
            // arc that joins the previous segment continues the current subpath.
            var startX = x + radius * Math.Cos(startAngle);
            var startY = y + radius * Math.Sin(startAngle);
            if (!Geometry.Core.Calc.GeometryTools.compareNumbers(startX, _x) || 
                !Geometry.Core.Calc.GeometryTools.compareNumbers(startY, _y))
                AppendToPath("M", startX, startY);

            // One angle is shifted by a full turn so that the span between them runs in the
            // requested direction; for example, startAngle 3π/2 and endAngle π/2 with clockWise
            // false become 3π/2 to 5π/2, a sweep of π.
            if ((endAngle < startAngle) && !clockWise)
                endAngle += 2 * Math.PI;
            else if ((startAngle < endAngle) && clockWise)
                startAngle += 2 * Math.PI;

            var sweepAngle = Math.Abs(endAngle - startAngle);
            // A full turn is reduced to zero. The large-arc flag is set for sweeps of π or more,
            // and the sweep flag is 0 when clockWise is set and 1 otherwise.
            if (sweepAngle >= 2 * Math.PI)
                sweepAngle -= 2 * Math.PI;
            AppendToPath("A", radius, radius, 0, (sweepAngle >= Math.PI) ? 1 : 0, (clockWise ? 0 : 1), 
                        x + radius * Math.Cos(endAngle), y + radius * Math.Sin(endAngle));
        }

        public void FillPath(FillMode mode)
        {
            // The d attribute is closed first, so the stroke and fill attributes land on the path
            // element itself.
            EndAttribute();
            if ((mode == FillMode.Stroke) || (mode == FillMode.FillStroke))
                AppendStrokeParameters();
            if ((mode == FillMode.Fill) || (mode == FillMode.FillStroke))
                AppendFillParameters();
            else
                AddAttribute("fill-opacity", "0");
            EndPath();

            _hasPath = false;
            _isFilling = false;
        }

        public void FillGradientPath(uint colorFrom, uint colorTo)
        {
            EndPath();
        }

        public void FillRadialGradientPath(UInt32 colorFrom, float alphaFrom, UInt32 colorTo, float alphaTo,
                                           Model.Point startCenter, float startRadius, Model.Point endCenter, float endRadius)
        {
        }

        public void FillImagePath(INativeImage image)
        {
            // The path is written with zero fill and stroke opacity, so it appears in the markup
            // without showing; both alphas stay zero until BeginFill or LineStyle sets them again.
            _fillAlpha = 0;
            _strokeAlpha = 0;
            AppendFillParameters();
            AppendStrokeParameters();
            EndPath();
        }

        public void DrawText(double x, double y, ITextLabel label)
        {
            DrawTextWithOffset(x, y, label, "-0.2em");
        }

        public void DrawTextWithOffset(double x, double y, ITextLabel label, string offsetY)
        {
            StartElement("text");
            AddAttribute("x", x);
            // y is moved down by the label's measured height, and each line is then placed by its
            // dy offset.
            AddAttribute("y", y + label.MeasuredSize.Height);
            AddAttribute("fill", ConvertColor(label.Style.Color));
            // The font size is the base size times the label's size factor, rounded to whole
            // points; base 12 with factor 1.5 gives 18pt.
            float fontSize = (float)Math.Round(_fontSize * (float)label.Style.SizeFactor);
            AddAttribute("font-size", fontSize.ToString(CultureInfo.InvariantCulture) + "pt");
            AddAttribute("font-family", _fontFamily);
            AddAttribute("font-weight", (label.Style.FontWeight == FontWeight.Bold) ? "bold" : "400");
            if (label.Style.FontStyle == Common.Core.UI.FontStyle.Italic)
                AddAttribute("font-style", "italic");
            _builder.Append(">");
            // Text containing this separator character is split into one tspan per part. Each
            // tspan is reset to x; the first is moved down 1em and each later one 1.2em below the
            // previous.
            char space = (char)0x2028;
            if (label.Text.IndexOf(space) >= 0)
            {
                float dy = fontSize + fontSize / 6;
                string[] parts = label.Text.Split(new char[] { space });
                for (int i = 0; i < parts.Length; i++)
                {
                    string spacing = (i == 0) ? "1em" : "1.2em";
                    // Label text is XML-escaped, so characters such as < and & cannot break the
                    // markup.
                    _builder.Append("<tspan x=\"" + x.ToString(CultureInfo.InvariantCulture) + 
                                    "\" dy=\"" + spacing + "\">").Append(SecurityElement.Escape(parts[i])).Append("</tspan>");
                }
            }
            else
            {
                // Single-line text uses the caller's dy offset: -0.2em from DrawText and 1em from
                // DrawTextColumn.
                _builder.Append("<tspan x=\"" + x.ToString(CultureInfo.InvariantCulture) + "\" dy=\"" + offsetY + "\">").Append(SecurityElement.Escape(label.Text)).Append("</tspan>");
            }
            _builder.Append("</text>");
        }

        public void DrawTextColumn(double x, double y, double adWidth, double adHeight, ITextLabel label)
        {
            DrawTextWithOffset(x, y, label, "1em");
        }

        public Common.Core.UI.Size MeasureText(ITextLabel text)
        {
            // No measuring happens here; the size the label already holds is returned.
            return text.MeasuredSize;
        }

        public int VerticalDirection
        {
            get { return -1; }
        }

        public bool DoesRenderText
        {
            get { return true; }
        }

        public bool IsPrintingMode
        {
            get { return false; }
        }

        public bool UseFastRendering
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool IsFeatureSupported(GraphicsFeature feature)
        {
            return true;
        }

        #endregion /* IGraphics */

        private void StartElement(string name)
        {
            // Opens a start tag and leaves it open so attributes can follow; EndElement later
            // self-closes it.
            _builder.Append("<").Append(name).Append(" ");
            _isInsideElement = true;
        }

        private void EndElement()
        {
            EndPath();
            // Only a start tag that is still open gets self-closed, so a second EndElement writes
            // nothing.
            if (_isInsideElement)
                _builder.Append("/>");
            _isInsideElement = false;
        }

        private void AddAttribute(string name, double value)
        {
            // Uses the invariant culture so values are always written with a dot decimal
            // separator.
            AddAttribute(name, value.ToString(CultureInfo.InvariantCulture));
        }

        private void AddAttribute(string name, string value)
        {
            // Any attribute still being streamed is closed before this one is written; outside an
            // open start tag, the attribute is dropped.
            EndAttribute();
            if (_isInsideElement)
                _builder.Append(name).Append("=\"").Append(value).Append("\" ");
        }

        private void StartAttribute(string name)
        {
            // StartAttribute and AppendToAttributeValue write a value in pieces for the path data
            // and the dash array; EndAttribute writes the closing quote.
            if (_isInsideElement)
            {
                _builder.Append(name).Append("=\"");
                _isAttributeStarted = true;
            }
        }

        private void AppendToAttributeValue(string value)
        {
            if (_isAttributeStarted)
                _builder.Append(value);
        }

        private void AppendToPath(string command, params double[] args)
        {
            // Path commands go straight into the builder, so they land in the d attribute only
            // while a path is open. Numbers use the invariant culture and are separated by spaces,
            // e.g. "L 10 20.5 ".
            _builder.Append(command).Append(" ");
            foreach (var arg in args)
                _builder.Append(arg.ToString(CultureInfo.InvariantCulture)).Append(" ");
        }

        private void EndAttribute()
        {
            if (_isAttributeStarted)
            {
                _builder.Append("\" ");
                _isAttributeStarted = false;
            }
        }

        private void StartPathIfRequired()
        {
            // A new path starts with M at the pen, so its first segment begins where the last move
            // or line ended.
            if (!_hasPath)
            {
                StartElement("path");
                StartAttribute("d");
                AppendToAttributeValue("M");
                AppendToAttributeValue(_x.ToString(CultureInfo.InvariantCulture));
                AppendToAttributeValue(" ");
                AppendToAttributeValue(_y.ToString(CultureInfo.InvariantCulture));
                AppendToAttributeValue(" ");
                _hasPath = true;
            }
        }

        private void EndPath()
        {
            if (_hasPath)
            {
                // Clearing the flag first keeps the nested EndElement, which calls EndPath again,
                // from closing the path twice.
                _hasPath = false;
                EndAttribute();
                EndElement();
            }
        }

        private string ConvertColor(UInt32 clr)
        {
            // Takes the low 24 bits as 0xRRGGBB and ignores the top byte; 0xFF8000 gives
            // rgb(255,128,0).
            return "rgb(" + (((clr) >> 16) & 0xFF).ToString() + "," + (((clr) >> 8) & 0xFF).ToString() + "," + ((clr) & 0xFF).ToString() + ")";
        }

        private void AppendFillParameters()
        {
            AddAttribute("fill", ConvertColor(_fillColor));
            // Opacity is written as a separate attribute because the rgb() value carries no alpha.
            AddAttribute("fill-opacity", _fillAlpha);
        }

        private void AppendStrokeParameters()
        {
            AddAttribute("stroke", ConvertColor(_strokeColor));
            AddAttribute("stroke-width", this.Thickness);
            AddAttribute("stroke-opacity", _strokeAlpha);
            string caps;
            // Caps other than Round and Square map to butt; joints other than Bevel and Miter map
            // to round.
            switch (_strokeCaps)
            {
                case CapsStyle.Round:
                    caps = "round";
                    break;
                case CapsStyle.Square:
                    caps = "square";
                    break;
                default:
                    caps = "butt";
                    break;
            }
            AddAttribute("stroke-linecap", caps);
            string joint;
            switch (_strokeJoint)
            {
                case JointStyle.Bevel:
                    joint = "bevel";
                    break;
                case JointStyle.Miter:
                    joint = "miter";
                    break;
                default:
                    joint = "round";
                    break;
            }
            AddAttribute("stroke-linejoin", joint);
            if (_strokeDashes != null)
            {
                StartAttribute("stroke-dasharray");
                // Dash lengths are joined with commas, so {6, 2} becomes stroke-dasharray="6,2".
                for (int cou1 = 0; cou1 < _strokeDashes.Length; cou1++)
                {
                    AppendToAttributeValue(_strokeDashes[cou1].ToString(CultureInfo.InvariantCulture));
                    if (cou1 < _strokeDashes.Length - 1)
                        AppendToAttributeValue(",");
                }
                EndAttribute();
            }
        }
    }
}
