namespace kuaishuo
{
    // see DictionaryDatabase.getEntryById for building this object
    public class DictionaryEntry
    {
        public int id;

        public string traditional;

        public string simplified;

        public string pinyin;

        public string english;

        /// <summary>
        /// Summed across queries and rescaled in place by SearchResultAggregator.Results.
        /// </summary>
        public int relevance; // not in the table, only used as an intermediate value
    }
}
