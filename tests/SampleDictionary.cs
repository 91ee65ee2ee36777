using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace kuaishuo.Tests
{
    /// <summary>
    /// The sample dictionary, made once from data/cedict_ts.sql in a temp folder. CSConfig.SetDB is
    /// process-wide, so every test opens this one file.
    /// </summary>
    static class SampleDictionary
    {
        static readonly Lazy<string> file = new Lazy<string>(() =>
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory("kuaishuo").FullName, "cedict_ts.db");
            using (var connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "cedict_ts.sql"));
                command.ExecuteNonQuery();
            }
            return path;
        });

        public static DictionaryDatabase Open()
        {
            return new DictionaryDatabase(file.Value);
        }
    }
}
