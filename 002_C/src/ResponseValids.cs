/*
 * Validity codes in a short, from Faulty, zero, to Valid, six.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum ResponseValids : short
	{
		Faulty = 0,
		OutOfRange = 1,
		Invalid = 2,
		Filtered = 3,
		Refused = 4,
		Unallocated = 5,
		Valid = 6,
	};
}
