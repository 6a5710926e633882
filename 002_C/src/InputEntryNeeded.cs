/*
 * Three drawing states for an input entry; Normal is zero.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputEntryNeeded
	{
		Normal = 0,
		StopDrawingHere = 1,
		DoNotShow = 2,
	};
}
