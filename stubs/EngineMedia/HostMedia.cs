// The stand-in's own host API for the media part (not Unity): what the Android stand-in keeps.
using System.Collections.Generic;

namespace StandIn
{
	public static partial class Host
	{
		// Android: every call the game made on the Java side ("class.member(args)"); the ones the
		// stand-in has no answer for are also printed as "Android: ...".
		public static readonly List<string> androidCalls = new List<string>();
	}
}
