/*
 * Declares input option bits in a short, combinable with OR.
 */
using System;

namespace VeldaTro.Britenix.Portable.Library
{
	[Flags()]
	public enum InputFlags : short
	{
		BlankAllowed = 1,
		RandomizeResponses = 2,
		SuspendInput = 4,
		ZeroStart = 8,
		CaseLower = 16,
		CaseUpper = 32,
		MoveOnFull = 64,
		AllowForward = 128,
		UseForSample = 256,
		UseForQuota = 512,
		IgnoreCase = 1024,
		/// <summary>
		/// Record and UndefinedAsZero share 2048, so either name sets the same bit.
		/// </summary>
		Record = 2048,
		UndefinedAsZero = 2048,
		AnswerLock = 4096,
	};
}
