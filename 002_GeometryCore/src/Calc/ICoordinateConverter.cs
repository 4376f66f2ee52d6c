/*
 * Declares enums for unit kind, presentation size and measurement system, plus the contract for
 * mapping between logical coordinates and screen pixels. Each axis converts both ways, with
 * rounded screen variants, alongside screen size, scale factors and meters per unit.
 */
namespace Geometry.Core.Calc
{
	public enum MeasureUnitKind
	{
		Distance,
		Area
	}

  public enum MetricPresentation
  {
    Normal,
    Large
  }

	public enum MetricSystemKind
	{
		Metric,
		Imperial
	}

	public interface ICoordinateConverter
	{
		double PixelScale { get; }
		double Scale { get; }

		double LogicalXToScreen(double x);
		double LogicalXToScreenRound(double x);
		double LogicalYToScreen(double y);
		double LogicalYToScreenRound(double y);
		double ScreenXToLogical(double x);
		double ScreenYToLogical(double y);
		double ScreenWidth { get; }
		double ScreenHeight { get; }
		double ScaleDefaults { get; }
		int ScreenVerticalDirection { get; set; }
		double MetersPerUnit { get; set; }
		bool IsInitialized { get; }
	}
}
