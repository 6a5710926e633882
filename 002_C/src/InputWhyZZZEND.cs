/*
 * Reasons 0 to 5 match HowEnded's values; 6 adds MARKEDOBSOLETE.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputWhyZZZEND
	{
		Unknown = 0,
		Finished = 1,
		OutOfQuota = 2,
		Ineligible = 3,
		Aborted = 4,
		Partial = 5,
		MARKEDOBSOLETE = 6,
	};
}
