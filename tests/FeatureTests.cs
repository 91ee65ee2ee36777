using System.Linq;
using Xunit;

namespace kuaishuo.Tests
{
    /// <summary>
    /// One test for each thing the app does, joined as MainPage joins it: search, then
    /// MainViewModel.LoadData, then the rows read back from Items.
    /// </summary>
    public class FeatureTests
    {
        readonly DictionaryDatabase db = SampleDictionary.Open();

        /// <summary>Simplified Chinese of each row the search puts in the list.</summary>
        string[] Shown(string query)
        {
            var model = new MainViewModel();
            model.LoadData(db.search(query));
            return model.Items.Select(item => item.LineThree).ToArray();
        }

        [Fact]
        public void SearchByEnglishWordListsEntry()
        {
            var model = new MainViewModel();
            model.LoadData(db.search("lawn"));

            var item = Assert.Single(model.Items);
            Assert.Equal("cao3 di4", item.LineOne);
            Assert.Equal("/lawn/meadow/sod/turf/", item.LineTwo);
            Assert.Equal("草地", item.LineThree);
            Assert.Equal(5, item.Id);
        }

        [Fact]
        public void SearchByPinyinWithAndWithoutTone()
        {
            Assert.Equal(new[] { "花", "花草" }, Shown("hua1"));
            Assert.Equal(new[] { "花", "话", "花草" }, Shown("hua"));
        }

        [Fact]
        public void SearchByChineseCharacters()
        {
            Assert.Equal(new[] { "话" }, Shown("話"));
            Assert.Equal(new[] { "说话" }, Shown("说话"));
        }

        [Fact]
        public void MixedAndMultiWordSearch()
        {
            Assert.Equal(new[] { "梅花" }, Shown("plum blossom"));
            Assert.Equal(new[] { "梅花" }, Shown("Plum blossom"));
            Assert.Equal(new[] { "花草" }, Shown("花 cao3"));

            // Weak matches show only when the same query comes again, as MainPage retries it. An
            // entry that one term of two reaches keeps half its relevance.
            Assert.Empty(db.search("grass flower"));
            Assert.Equal(new[] { "草", "花", "花草", "草地", "梅花" }, Shown("grass flower"));
            Assert.Equal(new[] { "花" }, Shown("flower"));
            Assert.Equal(new[] { "花", "梅花", "花草" }, Shown(" flower "));

            Assert.Empty(db.search("xyzzy"));
            Assert.Null(db.search("   "));
        }

        [Fact]
        public void OpenEntryShowsItsMeanings()
        {
            var model = new MainViewModel();
            model.LoadData(db.search("lawn"));

            var detail = new EntryDetail(model.Items[0].Id, db);

            Assert.Equal("草地", detail.SimplifiedChinese);
            Assert.Equal("cao3 di4", detail.Pinyin);
            Assert.Equal(new[] { "lawn", "meadow", "sod", "turf" }, detail.English);
        }

        [Fact]
        public void DictionaryStatistics()
        {
            Assert.Equal(8, db.countRecords());
            Assert.Equal(10, db.countEnglish());
            Assert.Equal(7, db.countPinyin());
            Assert.Equal(7, db.countHanzi());
        }
    }
}
