using System.Collections.Generic;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// EAN/UPC encoder: the digit patterns, the guard patterns, the parity tables and the UPC-E compression of UPC-A.
	/// </summary>
	internal class EanUpcAlgorithm
	{
		/// <summary>
		/// The left-hand (odd parity, L) widths of each digit, space first; drawn from a bar they are the right-hand (R) code,
		/// reversed they are the even parity (G) code.
		/// </summary>
		static readonly string[] LWidths = { "3211", "2221", "2122", "1411", "1132", "1231", "1114", "1312", "1213", "3112" };

		/// <summary>
		/// The normal guard: bar, space, bar.
		/// </summary>
		public readonly byte[] FinderPattern = { 1, 1, 1 };

		/// <summary>
		/// The centre guard: space, bar, space, bar, space.
		/// </summary>
		public readonly byte[] MiddlePattern = { 1, 1, 1, 1, 1 };

		/// <summary>
		/// EAN-13: the parities of the six left-hand digits by the leading digit; 1 is even parity (G).
		/// </summary>
		public static readonly Dictionary<char, byte[]> Parity13 =
			BuildParities("LLLLLL LLGLGG LLGGLG LLGGGL LGLLGG LGGLLG LGGGLL LGLGLG LGLGGL LGGLGL", 'G');

		/// <summary>
		/// UPC-E with number system 0: the parities of the six digits by the check digit; 1 is even parity.
		/// </summary>
		public static readonly Dictionary<char, byte[]> ParityE =
			BuildParities("EEEOOO EEOEOO EEOOEO EEOOOE EOEEOO EOOEEO EOOOEE EOEOEO EOEOOE EOOEOE", 'E');

		static Dictionary<char, byte[]> BuildParities(string patterns, char one)
		{
			var parities = new Dictionary<char, byte[]>();
			string[] entries = patterns.Split(' ');
			for (int digit = 0; digit < 10; digit++)
			{
				byte[] parity = new byte[6];
				for (int i = 0; i < 6; i++)
					parity[i] = (byte)(entries[digit][i] == one ? 1 : 0);

				parities[(char)('0' + digit)] = parity;
			}

			return parities;
		}

		/// <summary>
		/// The four widths of digit <paramref name="c"/> (L code, space first).
		/// </summary>
		public static byte[] GetUpcBars(char c)
		{
			string widths = LWidths[c - '0'];
			return new byte[] { (byte)(widths[0] - '0'), (byte)(widths[1] - '0'), (byte)(widths[2] - '0'), (byte)(widths[3] - '0') };
		}

		/// <summary>
		/// Expands a UPC-E code (number system and six digits, no check digit) to its eleven UPC-A digits.
		/// </summary>
		public static string ConvertUpcEToUpcA(string upcE)
		{
			string d = upcE.Substring(1, 6);
			string body;
			switch (d[5])
			{
				case '0':
				case '1':
				case '2':
					body = d.Substring(0, 2) + d[5] + "0000" + d.Substring(2, 3);
					break;
				case '3':
					body = d.Substring(0, 3) + "00000" + d.Substring(3, 2);
					break;
				case '4':
					body = d.Substring(0, 4) + "00000" + d[4];
					break;
				default:
					body = d.Substring(0, 5) + "0000" + d[5];
					break;
			}

			return upcE[0] + body;
		}

		/// <summary>
		/// Compresses a GTIN-12 (UPC-A with check digit) to the eight UPC-E characters (number system, six digits, check
		/// digit); empty when the number can't be written in UPC-E.
		/// </summary>
		public static string EncodeGtin12ToUpcECode(string gtin12)
		{
			if (gtin12.Length != 12 || (gtin12[0] != '0' && gtin12[0] != '1'))
				return string.Empty;

			string manufacturer = gtin12.Substring(1, 5);
			string product = gtin12.Substring(6, 5);
			string digits;

			if (manufacturer[2] <= '2' && manufacturer.EndsWith("00") && product.StartsWith("00"))
				digits = manufacturer.Substring(0, 2) + product.Substring(2, 3) + manufacturer[2];
			else if (manufacturer.EndsWith("00") && product.StartsWith("000"))
				digits = manufacturer.Substring(0, 3) + product.Substring(3, 2) + "3";
			else if (manufacturer.EndsWith("0") && product.StartsWith("0000"))
				digits = manufacturer.Substring(0, 4) + product[4] + "4";
			else if (product.StartsWith("0000") && product[4] >= '5')
				digits = manufacturer + product[4];
			else
				return string.Empty;

			return gtin12[0] + digits + gtin12[11];
		}
	}
}
