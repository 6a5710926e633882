/*
 * Numbers status colours; NotAnswered, zero, is the default value.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputStatusColour
	{
		NotAnswered = 0,
		Answered = 1,
		HasFocusNow = 2,
		Faulty = 3,
		FaultyNotCurrent = 4,
	};
}
