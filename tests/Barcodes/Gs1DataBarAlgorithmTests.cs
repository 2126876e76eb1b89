using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Controls.Barcodes;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.OneD;
using ZXing.OneD.RSS;
using ZXing.OneD.RSS.Expanded;

namespace Tests.Barcodes
{
    /// <summary>
    /// The GS1 DataBar encoder: rows laid out as the control draws them (guard, widths, guard, space first) and read back
    /// by ZXing.Net's row readers; Limited, which ZXing.Net does not read, against a published example.
    /// </summary>
    public class Gs1DataBarAlgorithmTests
    {
        static readonly byte[] Guard = { 1, 1 };

        // A row of 3-pixel modules from widths that start with a space, in a quiet zone.
        static BitArray Row(IEnumerable<byte> widths)
        {
            var modules = new List<bool>();
            bool isDark = false;
            foreach (byte width in widths)
            {
                modules.AddRange(Enumerable.Repeat(isDark, width * 3));
                isDark = !isDark;
            }

            var row = new BitArray(modules.Count + 60);
            for (int i = 0; i < modules.Count; i++)
                row[i + 30] = modules[i];
            return row;
        }

        // The widths of an Expanded symbol, taken from the rows as XamGs1DataBarBarcode.DrawBarcode takes them.
        static byte[] ExpandedWidths(Gs1DataBarAlgorithm algorithm, byte[][] rows)
        {
            var widths = new List<byte>();
            int index;
            for (index = 0; index < algorithm.Segments - 1; index += 2)
                widths.AddRange(rows[index / 2].Take(21));
            if (index == algorithm.Segments - 1)
                widths.AddRange(rows[index / 2].Take(13));
            return widths.ToArray();
        }

        [Theory]
        [InlineData("2401234567890", "24012345678905")]
        [InlineData("123456789012", "01234567890128")]
        [InlineData("1", "00000000000017")]
        [InlineData("9999999999999", "99999999999997")]
        public void Rss14RowReadsBack(string data, string expected)
        {
            byte[] widths = new Gs1DataBarAlgorithm().EncodeRss14(data);
            Assert.Equal(42, widths.Length);

            // The reader tallies pairs over rows and answers once it has seen them more than once.
            var reader = new RSS14Reader();
            Result result = null;
            for (int rowNumber = 0; rowNumber < 3 && result == null; rowNumber++)
                result = reader.decodeRow(rowNumber, Row(Guard.Concat(widths).Concat(Guard)), null);
            Assert.Equal(expected, result.Text);
        }

        [Fact]
        public void Rss14HalvesReadBackAsStackedRows()
        {
            byte[] widths = new Gs1DataBarAlgorithm().EncodeRss14("2401234567890");

            // As the control draws them: the upper row ends and the lower row starts with a guard that starts with a bar
            // (the lower row's first space of 1 joins the quiet zone).
            var upper = Row(Guard.Concat(widths.Take(21)).Concat(Guard));
            var lower = Row(new byte[] { 1 }.Concat(Guard).Concat(widths.Skip(21)).Concat(Guard));
            var reader = new RSS14Reader();
            Result result = null;
            for (int rowNumber = 0; rowNumber < 6 && result == null; rowNumber++)
                result = reader.decodeRow(rowNumber, rowNumber % 2 == 0 ? upper : lower, null);
            Assert.Equal("24012345678905", result.Text);
        }

        // (01)15012345678907 is the GS1 DataBar Limited example of ISO/IEC 24724; the expected widths are those that
        // BWIPP (bwip-js 4.11.4), an independent encoder, draws for both inputs, and that zxing-cpp's Limited reader
        // reads back as (01)15012345678907 and (01)00123456789012.
        [Theory]
        [InlineData("1501234567890", "3,2,2,2,3,2,1,2,1,1,1,1,2,3,1,1,2,1,1,1,1,2,1,1,2,2,1,1,2,1,2,1,1,2,3,2,1,3,2,2,2,2")]
        [InlineData("12345678901", "1,3,1,1,2,1,3,1,5,1,1,1,4,1,1,2,1,1,1,1,1,1,3,1,1,2,1,1,1,1,4,1,2,3,1,3,3,1,1,3,1,1")]
        public void LimitedMatchesPublishedExample(string data, string expected)
        {
            Assert.Equal(expected, string.Join(",", new Gs1DataBarAlgorithm().EncodeRssLimited(data)));
        }

        [Theory]
        [InlineData("(01)98898765432106(3202)012345(15)991231", 11)]
        [InlineData("(01)98898765432106", 5)]
        [InlineData("(10)ABC123", 5)]
        [InlineData("(01)12345678901231(10)A1(21)7", 9)]
        [InlineData("(01)98898765432106(21)a!b%c", 10)]
        [InlineData("(01)98898765432106(10)1", 6)]
        [InlineData("(01)98898765432106(400)1234567890123456789012345", 14)]
        public void ExpandedRowsReadBack(string data, int segments)
        {
            var algorithm = new Gs1DataBarAlgorithm();
            byte[][] rows = algorithm.EncodeRssExtended(data);
            Assert.Equal(segments, algorithm.Segments);
            Assert.Equal((segments + 1) / 2, rows.Length);

            Assert.Equal(data, new RSSExpandedReader().decodeRow(0, Row(Guard.Concat(ExpandedWidths(algorithm, rows)).Concat(Guard)), null).Text);
        }

        [Theory]
        [InlineData("(1)2")]
        [InlineData("(10)")]
        [InlineData("(ab)1")]
        [InlineData("(10)#")]
        [InlineData("(10)aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa")]
        public void ExpandedRejectsBadData(string data)
        {
            Assert.Throws<ArgumentException>(() => new Gs1DataBarAlgorithm().EncodeRssExtended(data));
        }
    }
}
