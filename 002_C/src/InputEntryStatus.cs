/*
 * Numbers eighteen input entry states, 0 to 17; a new value starts as Untouched.
 */
namespace VeldaTro.Britenix.Portable.Library
{
	public enum InputEntryStatus
	{
		Untouched = 0,
		Skipped = 1,
		Calculated = 2,
		SetAsZZZ = 3,
		Preset = 4,
		Existing = 5,
		ExistingEmpty = 6,
		AnswerLock = 7,
		RejectAdded = 8,
		RejectRemoved = 9,
		Cleaned = 10,
		Merged = 11,
		BlockUpdated = 12,
		/// <summary>
		/// The Manual states occupy the contiguous range 13 to 17.
		/// </summary>
		ManualEmpty = 13,
		ManualRefused = 14,
		ManualDontKnow = 15,
		ManualValue = 16,
		ManualFaulty = 17,
	};
}
