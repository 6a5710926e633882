/*
 * Serial input kinds: Unknown by default, then Issue and Choose.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputTypeSerial
	{
		Unknown = 0,
		Issue = 1,
		Choose = 2,
	};
}
