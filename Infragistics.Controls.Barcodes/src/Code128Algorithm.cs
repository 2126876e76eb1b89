using System.Collections.Generic;
using System.Text;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Code 128 encoder: code values with code-set switching, FNC1 and the GS1-128 application identifiers, mod-103 check.
	/// A code string holds one char per code value (0 to 106).
	/// </summary>
	internal class Code128Algorithm
	{
		/// <summary>
		/// Marks FNC1 in data and in verified GS1-128 data.
		/// </summary>
		public const char Fnc1 = '\u00F1';

		const int CodeC = 99, CodeB = 100, CodeA = 101, Fnc1Value = 102, StartA = 103, StartB = 104, StartC = 105;

		/// <summary>
		/// Bar and space widths of code values 0 to 105 (bar first), from the Code 128 symbology table.
		/// </summary>
		static readonly string[] Patterns =
		{
			"212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
			"221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
			"221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
			"212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
			"231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
			"231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
			"314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
			"112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
			"111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
			"214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
			"114131", "311141", "411131", "211412", "211214", "211232"
		};

		/// <summary>
		/// GS1 application identifiers and their data: a positive count is that many digits, a negative one up to that many
		/// characters (closed by FNC1 when another identifier follows). "n" stands for any digit of a four-digit identifier.
		/// </summary>
		const string AiTable = "00:18 01:14 02:14 10:-20 11:6 12:6 13:6 15:6 16:6 17:6 20:2 21:-20 22:-20 30:-8 37:-8 " +
			"240:-30 241:-30 250:-30 251:-30 400:-30 401:-30 402:17 403:-30 410:13 411:13 412:13 413:13 414:13 415:13 416:13 " +
			"417:13 420:-20 421:-12 422:3 7003:10 8004:-30 8018:18 8020:-25 31nn:6 32nn:6 33nn:6 34nn:6 35nn:6 36nn:6 " +
			"390n:-15 391n:-18 392n:-15 393n:-18 90:-30 91:-90 92:-90 93:-90 94:-90 95:-90 96:-90 97:-90 98:-90 99:-90";

		/// <summary>
		/// The first two digits of the identifiers whose data has a predefined length: only these need no FNC1 after them.
		/// </summary>
		const string PredefinedLengthAis = "00 01 02 03 04 11 12 13 14 15 16 17 18 19 20 31 32 33 34 35 36 41";

		static readonly Dictionary<string, int> Ais = BuildAis();

		/// <summary>
		/// Bar and space widths by code value, bar first.
		/// </summary>
		public static readonly byte[][] Code128Chars = BuildChars();

		/// <summary>
		/// The stop pattern, bar first, with its final bar.
		/// </summary>
		public static readonly byte[] StopChar = { 2, 3, 3, 1, 1, 1, 2 };

		static byte[][] BuildChars()
		{
			byte[][] chars = new byte[Patterns.Length][];
			for (int i = 0; i < Patterns.Length; i++)
			{
				chars[i] = new byte[6];
				for (int j = 0; j < 6; j++)
					chars[i][j] = (byte)(Patterns[i][j] - '0');
			}

			return chars;
		}

		static Dictionary<string, int> BuildAis()
		{
			var ais = new Dictionary<string, int>();
			foreach (string entry in AiTable.Split(' '))
			{
				string[] parts = entry.Split(':');
				ais[parts[0]] = int.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
			}

			return ais;
		}

		/// <summary>
		/// The data length of application identifier <paramref name="ai"/> (see AiTable); 0 when it is unknown.
		/// </summary>
		static int GetAiDataLength(string ai)
		{
			int length;
			if (!BarcodeAlgorithm.AreCharsValid(ai, "0123456789"))
				return 0;

			if (Ais.TryGetValue(ai, out length))
				return length;

			if (ai.Length == 4 && (Ais.TryGetValue(ai.Substring(0, 3) + "n", out length)
				|| Ais.TryGetValue(ai.Substring(0, 2) + "nn", out length)))
				return length;

			return 0;
		}

		/// <summary>
		/// Standard data is returned as it is. GS1-128 data written as (AI)value pairs is returned as FNC1, then each identifier
		/// and value, with FNC1 after each value that another follows unless its length is predefined; empty when an identifier is unknown or
		/// its value has the wrong length or characters.
		/// </summary>
		public static string VerifyUccValue(string data, Code128CodeType codeType)
		{
			if (codeType != Code128CodeType.Ucc || data == null)
				return data;

			StringBuilder result = new StringBuilder();
			result.Append(Fnc1);
			bool isSeparatorNeeded = false;

			for (int i = 0; i < data.Length; )
			{
				int close = data.IndexOf(')', i);
				if (data[i] != '(' || close < 0)
					return string.Empty;

				int next = data.IndexOf('(', close);
				if (next < 0)
					next = data.Length;

				string ai = data.Substring(i + 1, close - i - 1);
				string value = data.Substring(close + 1, next - close - 1);
				int length = GetAiDataLength(ai);
				if (length == 0 || !IsAiValueValid(value, length))
					return string.Empty;

				if (isSeparatorNeeded)
					result.Append(Fnc1);

				result.Append(ai).Append(value);
				isSeparatorNeeded = length < 0 || !PredefinedLengthAis.Contains(ai.Substring(0, 2));
				i = next;
			}

			return result.Length > 1 ? result.ToString() : string.Empty;
		}

		static bool IsAiValueValid(string value, int length)
		{
			if (length > 0)
				return BarcodeAlgorithm.ValidateNumericCodeLength(value, length);

			if (value.Length == 0 || value.Length > -length)
				return false;

			foreach (char c in value)
			{
				if (c < '!' || c > '~')
					return false;
			}

			return true;
		}

		/// <summary>
		/// The printed text of verified GS1-128 data: each identifier in parentheses followed by its value.
		/// </summary>
		public static string GetHumanReadableUccEan(string verifiedData)
		{
			StringBuilder text = new StringBuilder();
			int i = 0;
			while (i < verifiedData.Length)
			{
				if (verifiedData[i] == Fnc1)
				{
					i++;
					continue;
				}

				string ai = null;
				int length = 0;
				for (int aiLength = 2; aiLength <= 4 && length == 0 && i + aiLength <= verifiedData.Length; aiLength++)
				{
					ai = verifiedData.Substring(i, aiLength);
					length = GetAiDataLength(ai);
				}

				if (length == 0)
					break;

				i += ai.Length;
				int end = length > 0 ? i + length : verifiedData.IndexOf(Fnc1, i);
				if (end < 0)
					end = verifiedData.Length;

				text.Append('(').Append(ai).Append(')').Append(verifiedData, i, end - i);
				i = end;
			}

			return text.ToString();
		}

		/// <summary>
		/// The data without FNC1 marks.
		/// </summary>
		public static string RemoveFnc1(string data)
		{
			return data.Replace(Fnc1.ToString(), string.Empty);
		}

		/// <summary>
		/// The code values of <paramref name="data"/>: a start character, then the data in code sets A, B or C with the
		/// switches between them (C for runs of four or more digits). GS1-128 data gets FNC1 after the start. Empty when a
		/// character is beyond ASCII.
		/// </summary>
		public static string ConvertCode(string data, bool isUcc)
		{
			if (isUcc && (data.Length == 0 || data[0] != Fnc1))
				data = Fnc1 + data;

			StringBuilder codes = new StringBuilder();
			int codeSet = 0;

			for (int i = 0; i < data.Length; )
			{
				char c = data[i];
				if (c > 127 && c != Fnc1)
					return string.Empty;

				int target = c == Fnc1 && codeSet != 0 ? codeSet : GetCodeSet(data, c == Fnc1 ? i + 1 : i, codeSet);
				if (target != codeSet)
				{
					codes.Append((char)(codeSet == 0 ? target : target == StartC ? CodeC : target == StartB ? CodeB : CodeA));
					codeSet = target;
				}

				if (c == Fnc1)
				{
					codes.Append((char)Fnc1Value);
					i++;
				}
				else if (codeSet == StartC)
				{
					codes.Append((char)((c - '0') * 10 + data[i + 1] - '0'));
					i += 2;
				}
				else
				{
					codes.Append((char)(c < 32 ? c + 64 : c - 32));
					i++;
				}
			}

			return codes.ToString();
		}

		/// <summary>
		/// The code set (as its start value) for the character at <paramref name="index"/>.
		/// </summary>
		static int GetCodeSet(string data, int index, int codeSet)
		{
			int digits = 0;
			while (index + digits < data.Length && char.IsAsciiDigit(data[index + digits]))
				digits++;

			if (digits >= 4 || (codeSet == StartC && digits >= 2))
				return StartC;

			if (index >= data.Length)
				return codeSet == 0 ? StartB : codeSet;

			char c = data[index];
			if (c < 32)
				return StartA;

			return c >= 96 || codeSet != StartA ? StartB : StartA;
		}

		/// <summary>
		/// The mod-103 check character of <paramref name="code"/>: the start value plus each value times its position.
		/// </summary>
		public static char GenerateCheckDigit(string code)
		{
			int sum = code[0];
			for (int i = 1; i < code.Length; i++)
				sum += code[i] * i;

			return (char)(sum % 103);
		}
	}
}
