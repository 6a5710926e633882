/*
 * Numbers end outcomes 0 to 5, the same values InputWhyZZZEND uses.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum HowEnded
	{
		Unknown = 0,
		Success = 1,
		OutOfQuota = 2,
		Ineligible = 3,
		Aboterted = 4,
		Partial = 5,
	};
}
