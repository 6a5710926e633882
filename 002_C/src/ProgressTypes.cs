/*
 * Progress stages numbered 0 to 4; Unknown is zero.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum ProgressTypes
	{
		Unknown = 0,
		ProcessStart = 1,
		ProcessDuring = 2,
		ProcessEnd = 3,
		EndAll = 4,
	};
}
