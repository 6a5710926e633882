/*
 * Table part states; the default value, zero, is Faulty.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum TablePartStatus
	{
		Faulty = 0,
		Empty = 1,
		OK = 2,
		Varies = 3,
		OldGrid = 4,
		NewGrid = 5,
	};
}
