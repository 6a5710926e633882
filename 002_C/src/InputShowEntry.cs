/*
 * Three-way show answer: No is zero, Yes one, Stop two.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputShowEntry
	{
		No = 0,
		Yes = 1,
		Stop = 2,
	};
}
