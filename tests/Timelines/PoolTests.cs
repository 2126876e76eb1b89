/*
 * Tests Pool, which keeps one EventEntry per item and records whether the series, the preview axis
 * or both still use it. A refresh clears one side's marks, re-adds the items still present, then
 * calls RemoveUnused, which the tests expect to drop entries no side still marks.
 */
using Infragistics.Controls.Timelines;
using Xunit;

namespace Tests.Timelines
{
    public class PoolTests
    {
        [Fact]
        public void RecyclesTheEntryOfAnItemAndDropsItemsThatAreGone()
        {
            Pool pool = new Pool();
            EventEntry kept = new EventEntry(), gone = new EventEntry();
            pool.AddSeriesEntry("a", kept);
            pool.AddSeriesEntry("b", gone);

            // A refresh, as the timeline runs it: only "a" is still among the items.
            pool.ClearUsedSeriesItems();
            // Passing the entry from GetEntry keeps the same object for "a"; the new entry is only
            // the fallback for an item not yet pooled.
            pool.AddSeriesEntry("a", pool.GetEntry("a") ?? new EventEntry());
            pool.RemoveUnused();

            Assert.Same(kept, pool.GetEntry("a"));
            Assert.Null(pool.GetEntry("b"));
        }

        [Fact]
        public void FirstAddWins()
        {
            Pool pool = new Pool();
            EventEntry first = new EventEntry();
            pool.AddSeriesEntry("a", first);
            // Adding a pooled item again, from either side, keeps the first entry instead of
            // replacing it.
            pool.AddPreviewAxisEntry("a", new EventEntry());
            pool.AddSeriesEntry("a", new EventEntry());
            Assert.Same(first, pool.GetEntry("a"));
        }

        [Fact]
        public void AnEntryStaysWhileTheSeriesOrThePreviewAxisUsesIt()
        {
            Pool pool = new Pool();
            pool.AddSeriesEntry("series", new EventEntry());
            pool.AddPreviewAxisEntry("preview", new EventEntry());
            pool.AddSeriesEntry("both", new EventEntry());
            pool.AddPreviewAxisEntry("both", new EventEntry());

            // Clearing only the series marks drops "series" but keeps "both", which the preview
            // axis still marks.
            pool.ClearUsedSeriesItems();
            pool.RemoveUnused();
            Assert.Null(pool.GetEntry("series"));
            Assert.NotNull(pool.GetEntry("preview"));
            Assert.NotNull(pool.GetEntry("both"));

            pool.ClearUsedPreviewAxisitems();
            pool.RemoveUnused();
            Assert.Null(pool.GetEntry("preview"));
            Assert.Null(pool.GetEntry("both"));
        }

        [Fact]
        public void ClearAndRemoveEntryUnmarkTheirItems()
        {
            Pool pool = new Pool();
            pool.AddSeriesEntry("a", new EventEntry());
            pool.AddPreviewAxisEntry("b", new EventEntry());
            // RemoveEntry takes "a" out at once, without waiting for RemoveUnused.
            pool.RemoveEntry("a");
            Assert.Null(pool.GetEntry("a"));
            pool.RemoveUnused();
            Assert.NotNull(pool.GetEntry("b"));

            // Clear unmarks "b" as well, so the next RemoveUnused drops it.
            pool.Clear();
            pool.RemoveUnused();
            Assert.Null(pool.GetEntry("b"));
        }
    }
}
