/*
 * Numbers value format kinds; Double has no explicit value, so it takes 4.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum FormatType
	{
		Unknown = 0,
		Logical = 1,
		Long = 2,
		Character = 3,
		Double,
	};
}
