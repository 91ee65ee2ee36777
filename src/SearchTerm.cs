namespace kuaishuo
{
    /// <summary>
    /// A data structure that represents hanzi, pinyin or english, along with
    /// any extra info required
    /// </summary>
    public class SearchTerm
    {
        public enum Types
        {
            Unknown = 0,
            English,
            Pinyin,
            Hanzi, // also includes mixed types
            /// <summary>
            /// Mixed shares its value with Hanzi, so a switch case for Hanzi also catches Mixed.
            /// </summary>
            Mixed = Hanzi
        };

        public Types type;

        public string text;

        public Pinyin pinyin;
    }
}
