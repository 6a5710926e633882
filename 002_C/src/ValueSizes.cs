/*
 * Value size kinds: Unknown, IsDouble, IsLong, IsInt, numbered 0 to 3.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum ValueSizes
	{
		Unknown = 0,
		IsDouble = 1,
		IsLong = 2,
		IsInt = 3,
	};
}
