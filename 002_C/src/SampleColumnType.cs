/*
 * Sample column kinds 0 to 4; None, zero, is the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum SampleColumnType
	{
		None = 0,
		Serial = 1,
		Key = 2,
		Number = 3,
		Normal = 4,
	};
}
