/*
 * Short codes for RandomBegin and RandomEnd; Unknown is zero.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum ProgramEntryTypes : short
	{
		Unknown = 0,
		RandomBegin = 1,
		RandomEnd = 2,
	};
}
