/*
 * Numbers nine usability levels from 0 to 8; Unknown, zero, is the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum FormatUsable
	{
		Unknown = 0,
		Obsolete = 1,
		CLCompile = 2,
		CLExecute = 3,
		CLPrint = 4,
		ExecuteOnly = 5,
		TXPrintOnly = 6,
		PrintOnly = 7,
		ExecuteAndPrint = 8,
	};
}
