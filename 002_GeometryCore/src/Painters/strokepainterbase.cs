/*
 * Base for stroke painters. It loads the line thickness and the thickness step from the
 * painters.line styles once; calcWidth then turns an object's width and selection state into a
 * stroke width through PainterUtils.calcWidth.
 */
using Geometry.Core.Model;
using Geometry.Core.Style;

namespace Geometry.Core.Painters
{
    public class StrokePainterBase
    {
      protected double mdWidth;
      protected double mdWidthStep;
		public StrokePainterBase(IMobileStyleManager aStyles)
		{
			mdWidth = aStyles.GetNumberStyle("painters.line", "thickness");
			mdWidthStep = aStyles.GetNumberStyle("painters.line", "thicknessStep");
		}

		protected double calcWidth(StrokedGraphObject obj)
		{
			return PainterUtils.calcWidth(obj.Width, mdWidthStep, obj.Selected);
		}
    }
}
