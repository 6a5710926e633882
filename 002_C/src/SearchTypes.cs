/*
 * Search modes in a short; None is zero and the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum SearchTypes : short
	{
		None = 0,
		Simple = 1,
		Regular = 2,
	};
}
