/*
 * Routing kinds in a short; None is zero and the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum RoutingTypes : short
	{
		None = 0,
		Close = 1,
		Ineligible = 2,
		Question = 3,
		Text = 4,
	};
}
