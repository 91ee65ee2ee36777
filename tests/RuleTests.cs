/*
 * Tests the rules behind search, entry detail and the download speed: how one pinyin syllable is
 * parsed, how a SearchResultAggregator merges per-term results, what EntryDetail gives for an
 * unknown id, and how MovingAverage turns byte counts into a rate.
 */
using System.Threading;
using Xunit;

namespace kuaishuo.Tests
{
    /// <summary>
    /// The rules that searching, entry detail and the download speed rest on.
    /// </summary>
    public class RuleTests
    {
        [Theory]
        [InlineData("hua", true, "hua", Pinyin.Tones.Neutral)]
        [InlineData("hua1", true, "hua", Pinyin.Tones.First)]
        [InlineData("lu:4", true, "lu:", Pinyin.Tones.Fourth)]
        [InlineData("ma5", true, "ma", Pinyin.Tones.Neutral)]
        [InlineData("", false, null, Pinyin.Tones.Neutral)]
        [InlineData("3", false, null, Pinyin.Tones.Neutral)]
        [InlineData("hu2a", false, null, Pinyin.Tones.Neutral)]
        [InlineData("hua12", false, null, Pinyin.Tones.Neutral)]
        [InlineData("hua6", false, null, Pinyin.Tones.Neutral)]
        [InlineData("hua-1", false, null, Pinyin.Tones.Neutral)]
        public void PinyinParsing(string text, bool valid, string syllable, Pinyin.Tones tone)
        {
            // The syllable must end in at most one digit from 1 to 5, so hu2a, hua12 and hua6
            // fail; when a parse fails, Syllable stays null and Tone keeps Neutral.
            var pinyin = new Pinyin(text);

            Assert.Equal(valid, pinyin.Valid);
            Assert.Equal(syllable, pinyin.Syllable);
            Assert.Equal(tone, pinyin.Tone);
        }

        static DictionaryEntry Entry(int id, string pinyin, int relevance)
        {
            return new DictionaryEntry { id = id, pinyin = pinyin, relevance = relevance };
        }

        [Fact]
        public void AggregatorScalesByShareOfTermsThenSortsByRelevanceThenPinyin()
        {
            var agg = new SearchResultAggregator();
            agg.Add(new[] { Entry(1, "hua1", 30), Entry(2, "cao3", 60), Entry(3, "ba1", 40), Entry(4, "di4", 20) });
            // Traced: entry 1 sums to 30+80=110, and entries 2 and 3 to 100 each. Entry 5 reaches
            // one term of two, so its 120 is halved to 60. Entry 4, at 40, falls below
            // Results(50). The tie at 100 puts ba1 before cao3.
            agg.Add(new[] { Entry(2, "cao3", 40), Entry(1, "hua1", 80), Entry(3, "ba1", 60), Entry(4, "di4", 20), Entry(5, "wo3", 120) });

            var results = agg.Results(50);

            Assert.Equal(new[] { 1, 3, 2, 5 }, System.Array.ConvertAll(results, e => e.id));
            Assert.Equal(110, results[0].relevance);
        }

        [Fact]
        public void MissingEntryGivesEmptyDetail()
        {
            // No sample entry has id 999, so each field comes back empty rather than null.
            var detail = new EntryDetail(999, SampleDictionary.Open());

            Assert.Equal("", detail.SimplifiedChinese);
            Assert.Equal("", detail.Pinyin);
            Assert.Empty(detail.English);
        }

        [Fact]
        public void DownloadSpeedFromNewestPointsOfSpan()
        {
            // No points, or a single point, give an average of 0, since at least two are needed
            // before any rate can be found.
            var moving = new MovingAverage(2);
            Assert.Equal(0, moving.Average());
            moving.AddDataPoint(0);
            Assert.Equal(0, moving.Average());

            moving.AddDataPoint(1000);
            Thread.Sleep(200);
            moving.AddDataPoint(1100);

            // 100 KB in at least 0.2 s; the oldest point, outside the span, is not counted.
            Assert.InRange(moving.Average(), 1, 500);
        }
    }
}
