using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using System.Text.RegularExpressions;

namespace kuaishuo
{
    /// <summary>
    /// Object model for the dictionary database, with methods for searching and retrieval.
    /// </summary>
    public class DictionaryDatabase
    {
        /// <summary>
        /// Holds the trimmed text of the previous search call, compared case-sensitively. It starts
        /// empty, which never matches because empty queries return early.
        /// </summary>
        private string lastQuery = "";

        /// <summary>
        /// Construct, and create CoolStorage connection.
        /// </summary>
        /// <param name="filename"></param>
        public DictionaryDatabase(string filename)
        {
            // This setting is process-wide. Every CSDatabase call below ignores the instance, so a
            // later instance with another file redirects all of them.
            CSConfig.SetDB(filename);
        }

        /******************************
         * Basic query functions
         ******************************/

        /// <summary>
        /// Record counter.
        /// </summary>
        /// <returns></returns>
        public long countRecords()
        {
            return CSDatabase.GetScalar<int>("select count(*) from dictionary");
        }

        /// <summary>
        /// Count entries in the English index.
        /// </summary>
        /// <returns></returns>
        public long countEnglish()
        {
            return CSDatabase.GetScalar<int>("select count(*) from english");
        }

        /// <summary>
        /// Count entries in the Hanzi index.
        /// </summary>
        /// <returns></returns>
        public long countHanzi()
        {
            return CSDatabase.GetScalar<int>("select count(*) from hanzi");
        }

        /// <summary>
        /// Count entries in the Pinyin index.
        /// </summary>
        /// <returns></returns>
        public long countPinyin()
        {
            return CSDatabase.GetScalar<int>("select count(*) from pinyin");
        }


        /******************************
         * Search methods
         ******************************/

        /// <summary>
        /// Perform a search based on a query string.
        /// 
        /// Query string can be English, Pinyin, Traditional/Simplified or a mix.
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DictionaryEntry[] search(string query)
        {
            var results = new List<DictionaryEntry>();

            // Kill whitespace
            query = query.Trim();

            // Quit if no query string
            if (query.Length == 0)
            {
                // Callers get null, not an empty array, for a blank query and for an unrecognised
                // single term.
                return null;
            }

            // On a first query only index rows with relevance strictly above 50 pass.
            int cutoff = 50;

            // Drop the relevance cutoff when the same query is repeated.
            if (lastQuery.Equals(query))
            {
                cutoff = 0;
            }

            // Updated even when this search finds nothing, so searching again shows the weaker
            // matches.
            lastQuery = query;

            // Get the terms contained in the query string.
            var terms = split(query.ToLower());

            // 1. If the query string has one word, all searches are for complete
            //    equality.
            //
            // 2. If the query string has many words, first attempt is to find 
            //    the whole query as an English phrase. If none is found, fall
            //    to mixed search.
            if (terms.Count == 1)
            {
                // search by the type of the single term
                switch (terms[0].type)
                {
                    case SearchTerm.Types.English:
                        // Single-term searches apply the cutoff in SQL, so rows at or below it
                        // never reach the caller.
                        return searchEnglish(terms[0].text, cutoff);
                    case SearchTerm.Types.Pinyin:
                        return searchPinyin(terms[0].pinyin, cutoff);
                    case SearchTerm.Types.Hanzi:
                        return searchHanzi(terms[0].text, cutoff);
                    default:
                        return null;
                }

            }
            else
            {
                // attempt equality search on English phrase
                results.AddRange(searchEnglish(query.ToLower()));
                
                // When a multi-word query matches an English phrase as a whole, those rows come
                // back in SQL order and are not filtered by the cutoff.
                if (results.Count > 0)
                {
                    // return results of English phrase lookup.
                    return results.ToArray();
                    
                }
                else
                {
                    // Also reached when no word was recognised: nothing is added and the result is
                    // an empty array rather than null. A single token of several characters, such
                    // as 我和你, also lands here.
                    var agg = new SearchResultAggregator();
                    // Each term is searched with cutoff 0, and the cutoff applies only to the
                    // combined relevance.
                    foreach (var term in terms)
                    {
                        switch (term.type)
                        {
                            case SearchTerm.Types.English:
                                agg.Add(searchEnglish(term.text));
                                break;
                            case SearchTerm.Types.Pinyin:
                                agg.Add(searchPinyin(term.pinyin));
                                break;
                            case SearchTerm.Types.Hanzi:
                                agg.Add(searchHanzi(term.text));
                                break;
                            default:
                                break;
                        }
                    }
                    return agg.Results(cutoff);
                }
            }
        }

        /// <summary>
        /// Enumerate the terms in the query string and describe their type.
        /// 
        /// 我 mei2 hua1
        ///     -> hanzi(我), pinyin(mei2), pinyin(hua1)
        ///     
        /// 我和你
        ///     -> hanzi(我), hanzi(和), hanzi(你)
        /// 
        /// grow grass
        ///     -> english(grow), english(grass)
        ///     
        /// grass 我的
        ///     -> english(grass), hanzi( 我 ), hanzi( 的 )
        /// 
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        private List<SearchTerm> split(string query)
        {
            // Only the ASCII space separates words, so tabs stay inside a token.
            char[] delimiters = { ' ' };
            string[] terms = query.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);


            // The range also covers symbols and full-width punctuation, so each match is checked
            // against the database. A character outside the Basic Multilingual Plane arrives as
            // two surrogate units, and each is matched alone.
            var hanziRegex = new Regex(@"([\u2600-\uffff])");

            var retval = new List<SearchTerm>();


            foreach (string term in terms)
            {
                var matches = hanziRegex.Matches(term);

                // Once a token holds any such character, its other characters, such as Latin
                // letters in a mixed token, are dropped.
                if (matches.Count > 0)
                {
                    foreach (Match charMatch in matches)
                    {
                        var ch = charMatch.Groups[1].Value;

                        // skip characters that are not in the database
                        if (!isHanzi(ch))
                        {
                            continue;
                        }

                        // Each character becomes its own term, so repeated characters give
                        // repeated terms.
                        retval.Add(new SearchTerm
                        {
                            text = ch,
                            type = SearchTerm.Types.Hanzi
                        });
                    }
                }
                else
                {
                    // See if this term can be parsed as a Pinyin string
                    var possiblePinyin = new Pinyin(term);

                    // and ensure that this is actually a valid Pinyin word
                    if (possiblePinyin.Valid && isPinyin(possiblePinyin))
                    {
                        // Pinyin is tried before English, so a word that is both a known syllable
                        // and an English phrase is always treated as pinyin.
                        retval.Add(new SearchTerm
                        {
                            pinyin = possiblePinyin,
                            type = SearchTerm.Types.Pinyin
                        });
                    }

                    // Otherwise, if the term exists in the English index,
                    // add it as an English term.
                    else if (isEnglish(term))
                    {
                        retval.Add(new SearchTerm 
                        { 
                            text = term,
                            type = SearchTerm.Types.English
                        });
                    }
                }
            }

            // Tokens matching neither index are left out without notice, so the list can be empty.
            return retval;
        }


        /// <summary>
        /// Test a character and return true if it's in the database.
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        private bool isHanzi(string character)
        {
            int count = CSDatabase.GetScalar<int>("select count(*) from hanzi where ( traditional = @character or simplified = @character )", "@character", character);

            return (count > 0);
        }

        /// <summary>
        /// Search on a character basis.
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        private DictionaryEntry[] searchHanzi(string character, int cutoff = 0)
        {
            // distinct also covers relevance, so an entry linked to the character twice with
            // different relevance comes back twice and counts twice when aggregated. Ties sort by
            // the shorter simplified form, then by pinyin ignoring case.
            return CSDatabase.RunQuery<DictionaryEntry>("select distinct d.rowid as id, d.*, i.relevance from dictionary d" +
                                        " join hp_index i on i.dictionary_id = d.rowid" +
                                        " join hanzi h on h.rowid = i.hanzi_id" +
                                        " where ( h.traditional = @character or h.simplified = @character )" +
                                        " and i.relevance > @cutoff" +
                                        " order by i.relevance desc, length(d.simplified) asc, lower(d.pinyin) asc",
                                        "@character", character, "@cutoff", cutoff);
        }


        /// <summary>
        /// Test pinyin syllable and return true if it's in the database.
        /// </summary>
        /// <param name="pinyin"></param>
        /// <returns></returns>
        private bool isPinyin(Pinyin pinyin)
        {
            int count = 0;
            // Neutral is treated as no tone given, so the syllable matches in any tone.
            if (pinyin.Tone == Pinyin.Tones.Neutral)
            {
                count = CSDatabase.GetScalar<int>("select count(*) from pinyin where syllable = @syllable", "@syllable", pinyin.Syllable);
            }
            else
            {
                count = CSDatabase.GetScalar<int>("select count(*) from pinyin where syllable = @syllable and tone = @tone", "@syllable", pinyin.Syllable, "@tone", pinyin.Tone);
            }
            return (count > 0);
        }

        /// <summary>
        /// Search on a pinyin basis.
        /// </summary>
        /// <param name="pinyin"></param>
        /// <returns></returns>
        private DictionaryEntry[] searchPinyin(Pinyin pinyin, int cutoff = 0)
        {
            if (pinyin.Tone == Pinyin.Tones.Neutral)
            {
                // Any tone matches. Tone ascending is the last tie-break, so lower tones list
                // first among otherwise equal rows.
                return CSDatabase.RunQuery<DictionaryEntry>("select distinct d.rowid as id, d.*, i.relevance from dictionary d" +
                                        " join hp_index i on i.dictionary_id = d.rowid" +
                                        " join pinyin p on p.rowid = i.pinyin_id" +
                                        " where p.syllable = @syllable" +
                                        " and i.relevance > @cutoff" +
                                        " order by i.relevance desc, length(d.simplified) asc, lower(d.pinyin) asc, p.tone asc",
                                        "@syllable", pinyin.Syllable, "@cutoff", cutoff);
            }
            else
            {
                return CSDatabase.RunQuery<DictionaryEntry>("select distinct d.rowid as id, d.*, i.relevance from dictionary d" +
                                        " join hp_index i on i.dictionary_id = d.rowid" +
                                        " join pinyin p on p.rowid = i.pinyin_id" +
                                        " where p.syllable = @syllable and p.tone = @tone" +
                                        " and i.relevance > @cutoff" +
                                        " order by i.relevance desc, length(d.simplified) asc, lower(d.pinyin) asc",
                                        "@syllable", pinyin.Syllable, "@tone", pinyin.Tone, "@cutoff", cutoff);
            }
        }


        /// <summary>
        /// Test a phrase and return true if it exists in the database.
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        private bool isEnglish(string word)
        {
            // Whole-phrase equality only, with no prefix or substring matching.
            int count = CSDatabase.GetScalar<int>("select count(*) from english where phrase = @word", "@word", word);

            return (count > 0);
        }

        /// <summary>
        /// Search on an english basis.
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        private DictionaryEntry[] searchEnglish(string word, int cutoff = 0)
        {
            // Also used for the whole multi-word query, so a phrase matches only if it is stored
            // with exactly that spacing.
            return CSDatabase.RunQuery<DictionaryEntry>("select distinct d.rowid as id, d.*, i.relevance from dictionary d" +
                                        " join english_index i on i.dictionary_id = d.rowid" +
                                        " join english e on e.rowid = i.english_id" +
                                        " where e.phrase = @word" +
                                        " and i.relevance > @cutoff" +
                                        " order by i.relevance desc, length(d.simplified) asc, lower(d.pinyin) asc", 
                                        "@word", word, "@cutoff", cutoff);
        }
        

        /******************************
         * Objects and queries
         ******************************/

        /// <summary>
        /// Perform a search based on row ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DictionaryEntry getEntryById(long id)
        {
            // alias rowid as id, so that CoolStorage can deserialize the object
            DictionaryEntry[] results = CSDatabase.RunQuery<DictionaryEntry>("select rowid as id, * from dictionary where rowid = @id", "@id", id);

            // No row for the id gives null, and EntryDetail turns that into empty fields.
            if (results.Length > 0)
            {
                return results[0];
            }

            return null;
        }
    }
}
