/*
 * Splits a template into TEXT and PARAM tokens, where each "{name}" becomes a PARAM token holding
 * name; "Len: {length} m" gives TEXT "Len: ", PARAM "length" and TEXT " m".
 */
using System;
using System.Collections.Generic;

namespace Geometry.Core.Formatters
{
	public class TokenizedString
	{
		public List<StringToken> tokens;

		public TokenizedString (string asText)
		{
			tokens = new List<StringToken> ();

			int index = 0;
			while (index < asText.Length) {
				int start = asText.IndexOf("{", index);
				if (start < 0) {
					tokens.Add (new StringToken (StringToken.TEXT, asText.Substring (index)));
					break;
				} else if (start > index) {
					tokens.Add (new StringToken (StringToken.TEXT, asText.Substring (index, start - index)));
				}

				int end = asText.IndexOf ("}", start);
				if (end >= 0) {
					index = end + 1;
					// Empty braces "{}" are consumed without adding a token.
					if (start + 1 < end) {
						tokens.Add (new StringToken (StringToken.PARAM, asText.Substring (start + 1, end - start - 1)));
					}
				} else {
			        // An unclosed "{" keeps the rest of the text, brace included, as a TEXT token.
			        tokens.Add(new StringToken(StringToken.TEXT, asText.Substring(start)));
			        break;
				}
			}
		}
	}
}
