/*
 * Maps message numbers to English fragments held in a static dictionary. Get returns the fragment,
 * or the number itself as text when it is unknown: Get(999) gives "999".
 */
using System.Collections.Generic;

namespace com.dalreTia.message
{
	/// <summary>
	/// The API's message texts, looked up by number.
	/// </summary>
	public sealed class Lang
	{
		private static readonly Dictionary<int, string> texts = new Dictionary<int, string>
		{
			{ 262, "field position " },
			{ 263, " is out of range, the limit is " },
			{ 264, "no field at position " },
			{ 265, " in the message body" },
			{ 266, "field type does not match" },
			{ 330, "append data is longer than 1024000 bytes" },
			{ 331, "message body error: " },
		};

		public static string Get(int id)
		{
			string text;
			return texts.TryGetValue(id, out text) ? text : id.ToString();
		}
	}
}
