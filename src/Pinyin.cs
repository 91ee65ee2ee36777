using System.Text.RegularExpressions;

namespace kuaishuo
{
    /// <summary>
    /// One pinyin syllable as CC-CEDICT writes it: letters, with u: for ü, and an optional tone
    /// digit at the end, e.g. hua, hua1, lu:4.
    /// </summary>
    public class Pinyin
    {
        /// <summary>
        /// Tone numbers as CC-CEDICT and the pinyin table's tone column hold them.
        /// </summary>
        public enum Tones
        {
            First = 1,
            Second = 2,
            Third = 3,
            Fourth = 4,
            /// <summary>
            /// Also given to a syllable written without a digit, and searched as any tone.
            /// </summary>
            Neutral = 5
        };

        private static readonly Regex syllableRegex = new Regex(@"^((?:[a-z]|u:)+)([1-5]?)\z", RegexOptions.IgnoreCase);

        /// <summary>
        /// True when the text has the form of one syllable; the database decides whether it is one.
        /// </summary>
        public bool Valid { get; private set; }

        /// <summary>
        /// The letters without the tone digit.
        /// </summary>
        public string Syllable { get; private set; }

        public Tones Tone { get; private set; }

        /// <summary>
        /// Parse one syllable.
        /// </summary>
        /// <param name="text"></param>
        public Pinyin(string text)
        {
            Tone = Tones.Neutral;
            Match match = syllableRegex.Match(text);
            Valid = match.Success;
            if (!Valid)
            {
                return;
            }

            Syllable = match.Groups[1].Value;
            if (match.Groups[2].Length > 0)
            {
                Tone = (Tones)int.Parse(match.Groups[2].Value);
            }
        }
    }
}
