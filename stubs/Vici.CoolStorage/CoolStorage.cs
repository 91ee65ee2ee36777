// Stand-in for the Vici CoolStorage library, which no package registry serves: only the members
// that DictionaryDatabase calls, handing the SQL to Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

namespace Vici.CoolStorage
{
    public static class CSConfig
    {
        internal static string ConnectionString;

        /// <summary>Names the SQLite file that every later CSDatabase call uses, process-wide.</summary>
        public static void SetDB(string filename)
        {
            ConnectionString = new SqliteConnectionStringBuilder { DataSource = filename }.ToString();
        }
    }

    public static class CSDatabase
    {
        /// <summary>The first column of the first row, converted to T.</summary>
        public static T GetScalar<T>(string sql, params object[] parameters)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, parameters))
            {
                return (T)Convert(command.ExecuteScalar(), typeof(T));
            }
        }

        /// <summary>One new T a row, each column stored in T's public field of the same name.</summary>
        public static T[] RunQuery<T>(string sql, params object[] parameters) where T : new()
        {
            var rows = new List<T>();
            using (var connection = Open())
            using (var command = Command(connection, sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        var field = typeof(T).GetField(reader.GetName(i));
                        if (field != null)
                        {
                            field.SetValue(row, Convert(reader.GetValue(i), field.FieldType));
                        }
                    }
                    rows.Add(row);
                }
            }
            return rows.ToArray();
        }

        private static SqliteConnection Open()
        {
            var connection = new SqliteConnection(CSConfig.ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>Parameters come as name/value pairs; Microsoft.Data.Sqlite binds an enum as its number.</summary>
        private static SqliteCommand Command(SqliteConnection connection, string sql, object[] parameters)
        {
            var command = new SqliteCommand(sql, connection);
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
            }
            return command;
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || value is DBNull)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return System.Convert.ChangeType(value, type);
        }
    }
}
