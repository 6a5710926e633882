/*
 * Table axis choices 0 to 3; Unknown is zero, Both one.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum TableColOrRow
	{
		Unknown = 0,
		Both = 1,
		Col = 2,
		Row = 3,
	};
}
