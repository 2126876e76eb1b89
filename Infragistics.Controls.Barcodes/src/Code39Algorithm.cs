using System.Collections.Generic;
using System.Text;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Code 39 encoder: the 43-character set plus the '*' start/stop, the full-ASCII (extended) mapping and the mod-43 check.
	/// </summary>
	internal class Code39Algorithm
	{
		/// <summary>
		/// The characters in the order of their check values.
		/// </summary>
		public const string Code39CharSet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

		/// <summary>
		/// The Code 39 symbology table: nine elements per character (bar first), bit 8 the first, a set bit a wide element.
		/// The last entry is '*'.
		/// </summary>
		static readonly int[] WidePatterns =
		{
			0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
			0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C,
			0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
			0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8,
			0x0A2, 0x08A, 0x02A, 0x094
		};

		/// <summary>
		/// The full-ASCII pairs of characters 0 to 127; a single character stands for itself.
		/// </summary>
		static readonly string[] ExtendedPairs = BuildExtendedPairs();

		/// <summary>
		/// Bar and space widths of each character (narrow 1, wide 2), bar first.
		/// </summary>
		public static readonly Dictionary<char, byte[]> Code39Chars = BuildChars();

		static Dictionary<char, byte[]> BuildChars()
		{
			var chars = new Dictionary<char, byte[]>();
			string set = Code39CharSet + "*";
			for (int i = 0; i < set.Length; i++)
			{
				byte[] widths = new byte[9];
				for (int j = 0; j < 9; j++)
					widths[j] = (byte)(((WidePatterns[i] >> (8 - j)) & 1) + 1);

				chars[set[i]] = widths;
			}

			return chars;
		}

		static string[] BuildExtendedPairs()
		{
			string[] pairs = new string[128];
			for (int c = 0; c < 128; c++)
			{
				if (c == 0)
					pairs[c] = "%U";
				else if (c < 27)
					pairs[c] = "$" + (char)('A' + c - 1);
				else if (c < 32)
					pairs[c] = "%" + (char)('A' + c - 27);
				else if (c == ' ' || c == '-' || c == '.' || (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z'))
					pairs[c] = ((char)c).ToString();
				else if (c <= ':')
					pairs[c] = "/" + (char)('A' + c - 33);
				else if (c < 64)
					pairs[c] = "%" + (char)('F' + c - 59);
				else if (c == '@')
					pairs[c] = "%V";
				else if (c < 96)
					pairs[c] = "%" + (char)('K' + c - 91);
				else if (c == '`')
					pairs[c] = "%W";
				else if (c < 123)
					pairs[c] = "+" + (char)('A' + c - 97);
				else
					pairs[c] = "%" + (char)('P' + c - 123);
			}

			return pairs;
		}

		/// <summary>
		/// Maps ASCII data to the Code 39 characters of the full-ASCII (extended) code.
		/// </summary>
		public static string ConvertCode39ExCode(string data)
		{
			StringBuilder code = new StringBuilder();
			foreach (char c in data)
				code.Append(ExtendedPairs[c]);

			return code.ToString();
		}

		/// <summary>
		/// The mod-43 check character of <paramref name="code"/>; empty when a character is not in the set.
		/// </summary>
		public static string GenerateCheckDigit(string code)
		{
			int sum = 0;
			foreach (char c in code)
			{
				int value = Code39CharSet.IndexOf(c);
				if (value < 0)
					return string.Empty;

				sum += value;
			}

			return Code39CharSet[sum % 43].ToString();
		}
	}
}
