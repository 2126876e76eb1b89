namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// Interleaved 2 of 5 encoder: the digit widths, the mod-10 check digit and the padding of odd-length data.
	/// </summary>
	internal class Interleaved2Of5Algorithm
	{
		/// <summary>
		/// The five element widths of each digit (narrow 1, wide 2; two wide elements make seven modules).
		/// </summary>
		public static readonly byte[][] I25Chars =
		{
			new byte[] { 1, 1, 2, 2, 1 },
			new byte[] { 2, 1, 1, 1, 2 },
			new byte[] { 1, 2, 1, 1, 2 },
			new byte[] { 2, 2, 1, 1, 1 },
			new byte[] { 1, 1, 2, 1, 2 },
			new byte[] { 2, 1, 2, 1, 1 },
			new byte[] { 1, 2, 2, 1, 1 },
			new byte[] { 1, 1, 1, 2, 2 },
			new byte[] { 2, 1, 1, 2, 1 },
			new byte[] { 1, 2, 1, 2, 1 }
		};

		/// <summary>
		/// The mod-10 check digit of <paramref name="data"/>: weights 3 and 1 alternate from the rightmost digit.
		/// </summary>
		public static char GenerateCheckDigit(string data)
		{
			return Gs1Helper.GenerateCheckDigit(data);
		}

		/// <summary>
		/// The digits to draw in pairs: data of odd length gets a leading '0'.
		/// </summary>
		public static string VerifyI25Code(string data)
		{
			return data.Length % 2 == 0 ? data : "0" + data;
		}
	}
}
