/*
 * Numbers entry movement directions; Forwards is zero and the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputMoveDirection
	{
		Forwards = 0,
		Backwards = 1,
		Static = 2,
		Checking = 3,
		NextEmpty = 4,
	};
}
