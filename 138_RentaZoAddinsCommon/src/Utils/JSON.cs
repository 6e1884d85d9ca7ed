using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RentaZo.Addins.Common.Utils
{
	/// <summary>
	/// A minimal recursive-descent parser. Failure is reported through the success flag, and a null
	/// result also means empty input.
	/// </summary>
	public static class JSON
	{
		private const int BUILDER_CAPACITY = 2000;

		#region Token definitions

		// Token definitions
		public const int TOKEN_NONE = 0;
		public const int TOKEN_CURLY_OPEN = 1;
		public const int TOKEN_CURLY_CLOSE = 2;
		public const int TOKEN_SQUARED_OPEN = 3;
		public const int TOKEN_SQUARED_CLOSE = 4;
		public const int TOKEN_COLON = 5;
		public const int TOKEN_COMMA = 6;
		public const int TOKEN_STRING = 7;
		public const int TOKEN_NUMBER = 8;
		public const int TOKEN_TRUE = 9;
		public const int TOKEN_FALSE = 10;
		public const int TOKEN_NULL = 11;

		#endregion

		#region Parses the string json into a value

		// Use this method to deserialize the Json.
		public static JSONValue ParseJSON(string jsontext)
		{
			bool success = true;
			// The success flag is discarded here, so a failed parse can still return a partial
			// value such as a number. Use the ref overload to detect errors.
			return ParseJSON(jsontext, ref success);
		}
		public static JSONValue ParseJSON(string jsontext, ref bool success)
		{
			// Initialize, default result is null.
			success = true;

			// Dispatch the parsing
			if (!string.IsNullOrEmpty(jsontext))
			{
				int index = 0;
				return ParseValue(jsontext, ref index, ref success);
			}
			else
				return null;
		}

		// Dispatches to the right function, based on what the next token is.
		private static JSONValue ParseValue(string json, ref int index, ref bool success)
		{
			// Dispatch to the right parsing function, per data type.
			switch (LookAhead(json, index))
			{
				case TOKEN_STRING: return ParseString(json, ref index, ref success);
				case TOKEN_NUMBER: return ParseNumber(json, ref index, ref success);
				case TOKEN_CURLY_OPEN: return ParseObject(json, ref index, ref success);
				case TOKEN_SQUARED_OPEN: return ParseArray(json, ref index, ref success);
				case TOKEN_TRUE: NextToken(json, ref index); return new JSONTrue();
				case TOKEN_FALSE: NextToken(json, ref index); return new JSONFalse();
				case TOKEN_NULL: NextToken(json, ref index); return new JSONNull();
				// An unrecognised token, or the end of the input, fails the parse.
				case TOKEN_NONE:
				default:
				break;
			}

			success = false;
			return null;
		}

		// Parses a JSON value that is an object. Returns null if it fails.
		private static JSONObject ParseObject(string json, ref int index, ref bool success)
		{
			// The object that will be returned and filled.
			Dictionary<string, JSONValue> pairs = new Dictionary<string, JSONValue>();

			// {
			NextToken(json, ref index);

			// Process tokens until we find }
			for (bool done = false; !done; )
			{
				// Get the next token and act on it according to type.
				int tokenType = LookAhead(json, index);

				switch (tokenType)
				{
					case TOKEN_NONE:
						// Out of tokens, failure.
						success = false;
						return null;

					// Commas are skipped without checking position, so leading, trailing or
					// repeated commas are accepted.
					case TOKEN_COMMA:
						// Just skip a token and let's go to the next.
						NextToken(json, ref index);
						break;

					case TOKEN_CURLY_CLOSE:
						// The end of the JSON Object, consume token and return the object.
						NextToken(json, ref index);
						return new JSONObject() {Pairs = pairs};

					default:
						// It must be a key, parse it as a string.
						string key = ParseString(json, ref index, ref success)?.Text;
						if (!success)
						{
							// Expected a string value (key), but did not get one. Failure.
							success = false;
							return null;
						}
						// Eat the colon separator.
						tokenType = NextToken(json, ref index);
						if (tokenType != TOKEN_COLON)
						{
							// Expected a separator, but did not get one. Failure.
							success = false;
							return null;
						}
						// Parse the value of the key.
						JSONValue value = ParseValue(json, ref index, ref success);
						if (!success)
						{
							// Value parsing failed. Failure.
							success = false;
							return null;
						}
						// A duplicate key overwrites the earlier value, so the last occurrence
						// wins.
						pairs[key] = value;
						break;
				}
			}

			// It should not get here but for sake of completeness:
			return new JSONObject() {Pairs = pairs};
		}

		// Parses a JSON value that is an array. Returns null if it fails.
		private static JSONArray ParseArray(string json, ref int index, ref bool success)
		{
			// The array that will be returned and filled.
			List<JSONValue> list = new List<JSONValue>();

			// Eat the '['
			NextToken(json, ref index);

			// Process tokens until we find ']'
			for(bool done = false; !done; )
			{
				// Get the next token and act on it according to type.
				int tokenType = LookAhead(json, index);
				switch (tokenType)
				{
					case TOKEN_NONE:
					{
						success = false;
						return null;
					}
					// As in objects, stray commas are tolerated and produce no element.
					case TOKEN_COMMA:
					{
						// Skip the token.
						NextToken(json, ref index);
						break;
					}
					case TOKEN_SQUARED_CLOSE:
					{
						// Success and return the array.
						NextToken(json, ref index);
						return new JSONArray() {Values = list};
					}
					default:
					{
						// Anything else must be a value that needs to be parsed as such.
						JSONValue value = ParseValue(json, ref index, ref success);
						if (!success)
						{
							// Bad value. Failure.
							return null;
						}
						// Add value and go to the next token.
						list.Add(value);
						break;
					}
				}
			}

			// In the case something unexpected, it should not get here, the for-loop should always catch it. Anyways:
			return new JSONArray() {Values = list};
		}

		// Parse a JSONString. Assumes the json is pointing at the first "
		private static JSONString ParseString(string json, ref int index, ref bool success)
		{
			StringBuilder s = new StringBuilder(BUILDER_CAPACITY);
			EatWhitespace(json, ref index);

			// Eat the leading quote: "
			char c = json[index++];

			bool reachedTheEndQuote = false;
			while (!reachedTheEndQuote)
			{
				if (index == json.Length)
				{
					// We reached the end before the string ended.
					// It is just wrongly terminated, no worries.
					// Just gobble it in.
					break;
				}

				// Take the next character
				c = json[index++];

				if (c == '"')
				{
					// We're finished.
					reachedTheEndQuote = true;
					break;
				}

				// It isn't a quote: must be escaped or just the normal
				if (c == '\\')
				{
					if (index == json.Length)
					{
						// A trailing escape? Whatever...
						break;
					}

					// Take next character
					c = json[index++];

					if (c == '"') s.Append('"');
					else if (c == '\\') s.Append('\\');
					else if (c == '/') s.Append('/');
					else if (c == 'b') s.Append('\b');
					else if (c == 'f') s.Append('\f');
					else if (c == 'n') s.Append('\n');
					else if (c == 'r') s.Append('\r');
					else if (c == 't') s.Append('\t');
					else if (c == 'u')
					{
						// With fewer than four hex digits left the loop exits without the end
						// quote, so the string fails below.
						if (json.Length - index < 4)
						{
							break;
						}

						// Handle invalid Unicode code points without crashing.
						if (!(success = uint.TryParse(new string(json.ToCharArray(), index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint uhex)))
							return new JSONString() {Text = ""};

						s.Append((char) uhex);
						index += 4;
					}
				}
				else
				{
					s.Append(c);
				}
			}

			// It should have reached the endquote for every string that was found. There might come more later, however.
			if (!reachedTheEndQuote)
			{
				success = false;
				return null;
			}

			return new JSONString() {Text = s.ToString()};
		}

		// Parses a JSON number and moves the index to right after it.
		private static JSONNumber ParseNumber(string json, ref int index, ref bool success)
		{
			EatWhitespace(json, ref index);

			int lastIndex = GetLastIndexOfNumber(json, index);
			int indexDelta = lastIndex - index + 1;

			// The span accepts any mix of digits, sign, dot and exponent, so text like "1-2" is
			// taken whole and fails TryParse, giving success false and a value of 0.
			success = double.TryParse(new string(json.ToCharArray(), index, indexDelta), NumberStyles.Any, CultureInfo.InvariantCulture, out var doubleValue);

			index = lastIndex + 1;
			return new JSONNumber() {Number = doubleValue};
		}

		// Gets the index for the last number char in the string
		// for instance: "1232}" gives 3.
		private static int GetLastIndexOfNumber(string json, int index)
		{
			int lastIndex;

			var acceptableNumberChars = "0123456789+-.eE";
			for (lastIndex = index; lastIndex < json.Length; lastIndex++)
				if (acceptableNumberChars.IndexOf(json[lastIndex]) is int i && i < 0)
					break;
			// When the first character is not a number character this returns index - 1, so the
			// parsed length is 0.
			return lastIndex - 1;
		}

		// Returns the next token and moves the current fingers (index) to right after it.
		private static int NextToken(string json, ref int index)
		{
			EatWhitespace(json, ref index);

			if (index == json.Length)
			{
				// No tokens found
				return TOKEN_NONE;
			}

			char c = json[index];
			index += 1;
			switch(c) {
				case '{': return TOKEN_CURLY_OPEN;
				case '}': return TOKEN_CURLY_CLOSE;
				case '[': return TOKEN_SQUARED_OPEN;
				case ']': return TOKEN_SQUARED_CLOSE;
				case ',': return TOKEN_COMMA;
				case '"': return TOKEN_STRING;
				case '0': case '1': case '2': case '3': case '4':
				case '5': case '6': case '7': case '8': case '9':
				// Only a leading digit or minus starts a number. A leading '+' or '.' falls
				// through to the keyword checks and yields no token.
				case '-': return TOKEN_NUMBER;
				case ':': return TOKEN_COLON;
			}

			// Now, it could be one of: false, true, null. {index} has not yet moved forward.
			index -= 1;
			int remainingLength = json.Length - index;

			// false = 5
			if (remainingLength >= 5)
			{
				if (json[index] == 'f' && json[index + 1] == 'a' && json[index + 2] == 'l' && json[index + 3] == 's' && json[index + 4] == 'e')
				{
					index += 5;
					return TOKEN_FALSE;
				}
			}

			// true = 4
			if (remainingLength >= 4)
			{
				if (json[index] == 't' && json[index + 1] == 'r' && json[index + 2] == 'u' && json[index + 3] == 'e')
				{
					index += 4;
					return TOKEN_TRUE;
				}
			}

			// null = 4
			if (remainingLength >= 4)
			{
				if (json[index] == 'n' && json[index + 1] == 'u' && json[index + 2] == 'l' && json[index + 3] == 'l')
				{
					index += 4;
					return TOKEN_NULL;
				}
			}

			// Keywords are matched only as prefixes, so "trueX" is read as true, and the following
			// X then fails as the next token.
			return TOKEN_NONE;
		}

		// Advances the index to the next non-whitespace char
		// May not advance it at all if the current one is non-whitespace.
		private static void EatWhitespace(string json, ref int index)
		{
			while (index < json.Length)
			{
				// Just skip whitespaces, not checking for MS-chars which we wouldn't expect here.
				if (!char.IsWhiteSpace(json[index]))
					break;

				index += 1;
			}
		}

		// Checks what the next token is, without actually moving the index.
		private static int LookAhead(string json, int index)
		{
			int idx = index;
			// Works on a copy of the index so the caller's position is unchanged.
			return NextToken(json, ref idx);
		}

		#endregion
	}

	#region Classes definition

	public class JSONValue {}

	public class JSONObject : JSONValue
	{
		public T GetValue<T>(string key) where T : JSONValue
		{
			// Throws KeyNotFoundException for a missing key, and returns null when the stored
			// value is of another type.
			return pairs[key] as T;
		}

		public string GetAsString(string key)
		{
			// Returns null for a JSON null. Any other non-string value throws
			// InvalidCastException.
			return pairs[key] is JSONNull ? null : ((JSONString) pairs[key]).Text;
		}

		public double GetAsNumber(string key)
		{
			return ((JSONNumber) pairs[key]).Number;
		}

		public bool GetAsBool(string key)
		{
			// Anything other than JSONTrue, including false, null or a number, reads as false. A
			// missing key still throws.
			return pairs[key] is JSONTrue;
		}

		public Dictionary<string,JSONValue> Pairs
		{
			get { return pairs; }
			set { pairs = value; }
		}
		private Dictionary<string, JSONValue> pairs = new Dictionary<string, JSONValue>();

		public override string ToString()
		{
			StringBuilder pairsAsString = new StringBuilder();
			foreach (string key in pairs.Keys)
			{
				pairsAsString.AppendLine($"{key} -> {pairs[key]}");
			}

			return pairsAsString.ToString();
		}
	}

	public class JSONArray : JSONValue
	{
		public List<JSONValue> Values
		{
			get { return values; }
			set { values = value; }
		}
		private List<JSONValue> values = new List<JSONValue>();

		public override string ToString()
		{
			StringBuilder valuesAsString = new StringBuilder();
			foreach (var currentValue in Values)
			{
				valuesAsString.AppendLine(currentValue.ToString());
			}

			return valuesAsString.ToString();
		}
	}

	public class JSONFalse : JSONValue { public override string ToString() { return "false"; } }
	public class JSONTrue : JSONValue { public override string ToString() { return "true"; } }
	public class JSONNull : JSONValue { public override string ToString() { return "null"; } }

	public class JSONNumber : JSONValue
	{
		public double Number;
		/// <summary>
		/// Uses the current culture, so the decimal separator may differ from JSON's dot.
		/// </summary>
		public override string ToString() { return Number.ToString(); }
	}

	public class JSONString : JSONValue
	{
		public string Text;
		public override string ToString() { return Text; }
	}

	#endregion
}
