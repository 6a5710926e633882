/*
 * Numbers arithmetic outcome kinds; an uninitialised value is Unset, zero.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum GeneralTypes
	{
		Unset = 0,
		ArithWithU = 1,
		DivideByZero = 2,
		TooBig = 3,
		ValidValue = 4,
	};
}
