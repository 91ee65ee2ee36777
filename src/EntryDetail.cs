/*
 * Loads one dictionary entry by id and exposes its pinyin, simplified Chinese and English senses
 * for display, returning empty values when no entry was found.
 */
using System;
using System.Collections.Generic;

namespace kuaishuo
{
    public class EntryDetail
    {
        DictionaryEntry theEntry;

        public string Pinyin
        {
            get { return theEntry == null ? string.Empty : theEntry.pinyin; }
        }

        public string SimplifiedChinese
        {
            get { return theEntry == null ? string.Empty : theEntry.simplified; }
        }

        public List<string> English
        {
            get { 
                if (theEntry == null)
                {
                    return new List<string>();
                }
                char[] delimiters = {'/'};
                // Splitting on '/' with RemoveEmptyEntries turns "/grass/straw/" into two senses,
                // "grass" and "straw".
                return new List<string>(theEntry.english.Split(delimiters, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        public EntryDetail(long id, DictionaryDatabase db)
        {
            // Null when no row has this id; every getter checks for that.
            theEntry = db.getEntryById(id);
        }
    }
}
