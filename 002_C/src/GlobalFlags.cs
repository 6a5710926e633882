/*
 * Declares option bits that combine with OR; each member is one distinct power of two, and zero
 * has no name.
 */
using System;

namespace VeldaTro.Britenix.Portable.Library
{
	[Flags()]
	public enum GlobalFlags
	{
		BinaryDataFormat = 1,
		CardDataFormat = 2,
		/// <summary>
		/// Value 4 is unused; CardDataFormat is 2 and Unitext is 8.
		/// </summary>
		Unitext = 8,
		LocationsInInput = 16,
		RejectUnallocated = 32,
		UseAllDigits = 64,
		IgnoreAmbiguous = 128,
		MeansAsQuestion = 256,
		QuestionNames = 512,
		AllowEmptyTexts = 1024,
		IgnoreCarryForward = 2048,
		StartAsZero = 4096,
		BlankAsZero = 8192,
		FarEast = 16384,
		PasteAsMulti = 32768,
		NamesUpper = 65536,
		NoExportUnallocated = 131072,
		NoScanBeforeSave = 262144,
		IndividualForNew = 524288,
		ZeroFillResponses = 1048576,
		ClassicInput = 2097152,
		MultiFixedResponses = 4194304,
		NoExportEmpty = 8388608,
		HideButtonNotTried = 16777216,
		HideButtonAddSerial = 33554432,
		HideButtonPDS = 67108864,
		HideButtonSample = 134217728,
		PhoneNumbersHide = 268435456,
		BackupEveryRecord = 536870912,
		/// <summary>
		/// Bit 30, 1073741824, is the highest bit that stays positive in the int backing type.
		/// </summary>
		IgnoreReject = 1073741824,
	};
}
