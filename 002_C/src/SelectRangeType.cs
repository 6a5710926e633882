/*
 * Range selection kinds; Normal is zero and the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum SelectRangeType
	{
		Normal = 0,
		AppointmentsOnly = 1,
		DeadOnly = 2,
	};
}
