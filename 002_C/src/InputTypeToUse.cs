/*
 * Input methods numbered 0 to 3; Unknown is the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputTypeToUse
	{
		Unknown = 0,
		Paper = 1,
		CAPI = 2,
		Telephone = 3,
	};
}
