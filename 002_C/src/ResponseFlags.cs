/*
 * Declares response option bits that combine with OR, each a distinct power of two.
 */
using System;

namespace VeldaTro.Britenix.Portable.Library
{
	[Flags()]
	public enum ResponseFlags
	{
		RejectSupplemental = 1,
		RejectEmbedded = 2,
		/// <summary>
		/// Values 4 and 8 are unused, so the next bit is 16.
		/// </summary>
		RefuseInput = 16,
		SuspendInput = 32,
		SingleOnly = 256,
		FixedPosition = 512,
		IgnoreFilter = 1024,
		RankBegin = 4096,
		RankEnd = 8192,
		PageThrow = 16384,
		Suppress = 65536,
		ZeroSuppress = 131072,
		BaseForFollowing = 262144,
		NoFigures = 524288,
		Sum = 1048576,
		Ignore = 2097152,
		PrintOnly = 16777216,
		LayoutBlank = 33554432,
		LayoutDash = 67108864,
		LayoutUnderline = 134217728,
	};
}
