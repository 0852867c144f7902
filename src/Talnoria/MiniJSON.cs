/*
 * Decodes by recursive descent over one string with a moving index. ParseValue picks a branch from
 * the next non-space character, calls itself for members and elements, and throws FormatException
 * on bad input; jsonDecode turns any such exception into null. Encoding walks a value into one
 * StringBuilder and gives null as soon as any nested part has no JSON form.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Talnoria
{
	/// <summary>
	/// JSON text to and from plain collections: objects are Hashtables, arrays ArrayLists,
	/// numbers doubles. Text that is not valid JSON decodes to null.
	/// </summary>
	public class MiniJSON
	{
		string m_json;
		int m_index;

		public static object jsonDecode(string json)
		{
			if (json == null)
				return null;
			MiniJSON parser = new MiniJSON();
			parser.m_json = json;
			try
			{
				object value = parser.ParseValue();
				parser.SkipWhite();
				// Trailing whitespace is allowed but nothing else is: "[1] x" parses the array but
				// still returns null.
				return parser.m_index == json.Length ? value : null;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public static string jsonEncode(object json)
		{
			StringBuilder builder = new StringBuilder();
			return Encode(json, builder) ? builder.ToString() : null;
		}

		void SkipWhite()
		{
			while (m_index < m_json.Length && char.IsWhiteSpace(m_json[m_index]))
				m_index++;
		}

		char Next()
		{
			SkipWhite();
			if (m_index >= m_json.Length)
				throw new FormatException();
			return m_json[m_index];
		}

		void Expect(char c)
		{
			if (Next() != c)
				throw new FormatException();
			m_index++;
		}

		object ParseValue()
		{
			char c = Next();
			if (c == '{')
			{
				Hashtable table = new Hashtable();
				m_index++;
				// Keys must be quoted strings, and a repeated key keeps its last value. A trailing
				// comma, as in {"a":1,}, fails because the character after the comma is not a
				// quote.
				if (Next() == '}') { m_index++; return table; }
				while (true)
				{
					if (Next() != '"')
						throw new FormatException();
					string key = ParseString();
					Expect(':');
					table[key] = ParseValue();
					if (Next() == ',') { m_index++; continue; }
					Expect('}');
					return table;
				}
			}
			if (c == '[')
			{
				ArrayList list = new ArrayList();
				m_index++;
				if (Next() == ']') { m_index++; return list; }
				while (true)
				{
					list.Add(ParseValue());
					if (Next() == ',') { m_index++; continue; }
					Expect(']');
					return list;
				}
			}
			if (c == '"')
				return ParseString();
			foreach (string word in new string[] { "true", "false", "null" })
			{
				if (string.CompareOrdinal(m_json, m_index, word, 0, word.Length) == 0)
				{
					m_index += word.Length;
					return word == "null" ? null : (object)(word == "true");
				}
			}
			// A number is the longest run of sign, digit, dot and exponent characters, checked
			// only by double.Parse, so "1.2.3" throws. An empty run also throws, which is how ]
			// after a comma in [1,] is refused.
			int start = m_index;
			while (m_index < m_json.Length && "+-0123456789.eE".IndexOf(m_json[m_index]) >= 0)
				m_index++;
			return double.Parse(m_json.Substring(start, m_index - start), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		string ParseString()
		{
			StringBuilder s = new StringBuilder();
			m_index++;
			while (true)
			{
				if (m_index >= m_json.Length)
					throw new FormatException();
				char c = m_json[m_index++];
				if (c == '"')
					return s.ToString();
				if (c != '\\')
				{
					s.Append(c);
					continue;
				}
				if (m_index >= m_json.Length)
					throw new FormatException();
				c = m_json[m_index++];
				// The escape letter's index in the first string picks the character at the same
				// index in the second: 'n' is at 5, giving a newline.
				int escape = "\"\\/bfnrt".IndexOf(c);
				if (escape >= 0)
					s.Append("\"\\/\b\f\n\r\t"[escape]);
				else if (c == 'u' && m_index + 4 <= m_json.Length)
				{
					s.Append((char)int.Parse(m_json.Substring(m_index, 4), NumberStyles.HexNumber));
					m_index += 4;
				}
				else
					throw new FormatException();
			}
		}

		static bool Encode(object value, StringBuilder builder)
		{
			if (value == null)
				builder.Append("null");
			else if (value is string)
				EncodeString((string)value, builder);
			else if (value is bool)
				builder.Append((bool)value ? "true" : "false");
			else if (value is IDictionary)
			{
				builder.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)value)
				{
					if (!first) builder.Append(',');
					first = false;
					EncodeString(e.Key.ToString(), builder);
					builder.Append(':');
					if (!Encode(e.Value, builder)) return false;
				}
				builder.Append('}');
			}
			else if (value is IList)
			{
				builder.Append('[');
				bool first = true;
				foreach (object item in (IList)value)
				{
					if (!first) builder.Append(',');
					first = false;
					if (!Encode(item, builder)) return false;
				}
				builder.Append(']');
			}
			else if (value is IConvertible && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.Decimal)
				builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			else
				return false;
			return true;
		}

		static void EncodeString(string s, StringBuilder builder)
		{
			builder.Append('"');
			foreach (char c in s)
			{
				int escape = "\"\\\b\f\n\r\t".IndexOf(c);
				if (escape >= 0)
					builder.Append('\\').Append("\"\\bfnrt"[escape]);
				else if (c < ' ')
					builder.Append("\\u").Append(((int)c).ToString("x4"));
				else
					builder.Append(c);
			}
			builder.Append('"');
		}
	}
}
