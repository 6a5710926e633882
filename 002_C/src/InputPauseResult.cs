/*
 * Numbers pause outcomes 0 to 4; NoAction is the default.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputPauseResult
	{
		NoAction = 0,
		GoToEntry = 1,
		ChangedShow = 2,
		SaveRecord = 3,
		AbortRecord = 4,
	};
}
