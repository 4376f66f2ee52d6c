/*
 * Drawing surface used by painters. Callers set a fill or line style, build a shape with move,
 * line, rectangle, circle and arc calls, then fill or stroke it, or they draw and measure text.
 * Flags report printing mode, text rendering and optional features so callers can adapt what they
 * draw.
 */
using Common.Core.UI;
using Geometry.Core.Model;
using Geometry.Core.UI;

namespace Geometry.Core.Painters {
    public interface IGraphics {

        void Clear();

        /// <summary>
        /// Opacity is passed separately from the uint color and defaults to 1.
        /// </summary>
        void BeginFill(uint anColor, double adAlpha = 1);

        void EndFill();

        /// <summary>
        /// Only thickness and color are required. The defaults are alpha 1, no pixel hinting, a
        /// null scale mode, and round caps and joints.
        /// </summary>
        void LineStyle(
                double thickness, 
                uint color, 
                double alpha = 1, 
                bool pixelHinting = false,
                string scaleMode = null, 
                CapsStyle caps = CapsStyle.Round, 
                JointStyle joints = JointStyle.Round);

        double Thickness { get; }
        /// <summary>
        /// Dashing can be given in two ways: a raw phase with segment lengths, or a LineStyle
        /// scaled by a width.
        /// </summary>
        void SetLineDash(double phase, float[] lengths);
        void SetLineDash(LineStyle style, double width);
        void MoveTo(double x, double y);
        void LineTo(double x, double y, bool bBuildPath = false);
        void DrawRect(double x, double y, double width, double height, bool bBuildPath = false);
        void DrawRoundRect(double x, double y, double width, double height, double radius, bool bBuildPath = false);
        void DrawCircle(double x, double y, double radius, bool bBuildPath = false);
        /// <summary>
        /// Unlike the shape calls, AddArc has no bBuildPath flag and needs an explicit direction.
        /// </summary>
        void AddArc(double x, double y, double radius, double startAngle, double endAngle, bool clockWise);
        /// <summary>
        /// FillMode chooses stroke, fill or both.
        /// </summary>
        void FillPath(FillMode mode);

        void FillGradientPath(uint colorFrom, uint colorTo);

        /// <summary>
        /// Radial gradient between two circles, where each color carries its own float alpha.
        /// </summary>
        void FillRadialGradientPath(uint colorFrom, float alphaFrom, 
            uint colorTo, float alphaTo, Point startCenter, float startRadius, 
            Point endCenter, float endRadius);
        void FillImagePath(INativeImage image);
        void DrawText(double x, double y, ITextLabel label);
        void DrawTextColumn(double x, double y, double adWidth, double adHeight, ITextLabel label);
        Size MeasureText(ITextLabel asText);
        
        int VerticalDirection { get; }
        bool DoesRenderText { get; }

        bool IsPrintingMode { get; }

        bool UseFastRendering { get; set; }

        /// <summary>
        /// GraphicsFeature lists FillStroke colors and text filling as the optional features to
        /// query.
        /// </summary>
        bool IsFeatureSupported(GraphicsFeature feature);
    }
}
