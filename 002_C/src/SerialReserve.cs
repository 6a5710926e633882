/*
 * Serial reserve bounds in pairs: each Low is even and its High odd.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum SerialReserve
	{
		LowSample = 0,
		HighSample = 1,
		LowProgram = 2,
		HighProgram = 3,
		LowUser = 4,
		HighUser = 5,
	};
}
