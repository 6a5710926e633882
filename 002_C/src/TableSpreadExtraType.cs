/*
 * Spread extra kinds 0 to 5; Normal is the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum TableSpreadExtraType
	{
		Normal = 0,
		Figures = 1,
		Percents = 2,
		Markers = 3,
		ChartFigures = 4,
		ChartPercents = 5,
	};
}
