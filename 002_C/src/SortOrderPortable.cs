/*
 * Sort orders: None, zero, then Ascending and Descending.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum SortOrderPortable
	{
		None = 0,
		Ascending = 1,
		Descending = 2,
	};
}
