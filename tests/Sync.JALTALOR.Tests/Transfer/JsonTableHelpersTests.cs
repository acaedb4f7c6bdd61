/*
 * Copies a table holding every SQLite column kind between two new databases through the JSON
 * writers and readers, then compares the results. NewDatabase creates a temp database with a Kinds
 * table, and Fill adds 31 rows with scattered nulls. Rows renders each value with its declared
 * type, and StorageClasses renders typeof() per column, so a value that comes back with the same
 * text but a different storage class still fails. One test pairs the size-limited writer with
 * JsonTableContent2DbWriter over integers, reals and text. The other pairs the plain writer with
 * InsertContentIntoTable and a type reader, adding blobs and GUIDs. All database work runs through
 * each manager's DatabaseQueue.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DF.SQLiteImpl;
using Newtonsoft.Json;
using Sync.JALTALOR.Utils;
using Xunit;

namespace Sync.JALTALOR.Tests.Transfer
{
    /// <summary>Table rows through the JSON writer and readers of the upload and download, each column kind kept.</summary>
    public class JsonTableHelpersTests
    {
        /// <summary>
        /// These declared types are what Rows reports through GetDataTypeName for each column.
        /// </summary>
        const string Columns = "ID INTEGER PRIMARY KEY, Number INTEGER, Ratio REAL, Name TEXT, Data BLOB, Uid GUID";

        static SQLiteDatabaseManager NewDatabase()
        {
            var dir = Path.Combine(Path.GetTempPath(), "Sync.JALTALOR.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var db = new SQLiteDatabaseManager(Path.Combine(dir, "kinds.ftm"), null, true, false);
            db.DatabaseQueue.ExecuteSync(conn => Exec(conn, $"CREATE TABLE Kinds ({Columns})"));
            return db;
        }

        static void Exec(SQLiteConnection conn, string sql, params object[] args)
        {
            using (var cmd = new SQLiteCommand(sql, conn))
            {
                foreach (var arg in args)
                    cmd.Parameters.Add(new SQLiteParameter { Value = arg ?? DBNull.Value });
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>31 rows, so a reader writes them in batches of 20, 10 and 1; every column but ID and Uid is null in some.</summary>
        static void Fill(SQLiteConnection conn)
        {
            // Example for i = 4: Number is 4000000028, beyond the 32-bit range; Ratio is null
            // since 4 % 4 == 0; Name is the text "name 4" followed by a quoted word; Data is 4
            // bytes. For i = 1, Ratio is 0.125. Nulls fall on multiples of 3, 4, 5 and 6, and Uid
            // is always set.
            for (int i = 1; i <= 31; i++)
                Exec(conn, "INSERT INTO Kinds (ID, Number, Ratio, Name, Data, Uid) VALUES (?, ?, ?, ?, ?, ?)", i,
                    i % 3 == 0 ? null : (object)(i * 1000000007L), i % 4 == 0 ? null : (object)(i / 8.0), i % 5 == 0 ? null : "name " + i + " \"quoted\"",
                    i % 6 == 0 ? null : Enumerable.Range(0, i).Select(b => (byte)(b * 37 + i)).ToArray(), new Guid(i, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11));
        }

        /// <summary>Each row as its values with their SQLite storage class.</summary>
        static List<string> Rows(SQLiteConnection conn, string columns)
        {
            var rows = new List<string>();
            using (var cmd = new SQLiteCommand($"SELECT {columns} FROM Kinds ORDER BY ID", conn))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                    rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i =>
                        reader.GetDataTypeName(i) + ":" + (reader.GetValue(i) is byte[] b ? Convert.ToBase64String(b) : Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture)))));
            return rows;
        }

        static List<string> StorageClasses(SQLiteConnection conn, string columns)
        {
            var rows = new List<string>();
            // For example, "ID,Number" becomes SELECT typeof(ID), typeof(Number) FROM Kinds ORDER
            // BY ID.
            using (var cmd = new SQLiteCommand($"SELECT {string.Join(", ", columns.Split(',').Select(c => $"typeof({c})"))} FROM Kinds ORDER BY ID", conn))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                    rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(reader.GetString)));
            return rows;
        }

        [Fact]
        public async Task UploadWriterAndDownloadWriterKeepIntegersRealsTextAndNulls()
        {
            const string columns = "ID,Number,Ratio,Name";
            using (var source = NewDatabase())
            using (var target = NewDatabase())
            {
                source.DatabaseQueue.ExecuteSync(Fill);
                var json = new MemoryStream();
                int written = 0;
                await source.DatabaseQueue.ExecuteAsync(conn =>
                {
                    // Narrow holds only the four compared columns, copied from the filled Kinds
                    // table.
                    Exec(conn, "CREATE TABLE Narrow (ID INTEGER PRIMARY KEY, Number INTEGER, Ratio REAL, Name TEXT)");
                    Exec(conn, "INSERT INTO Narrow SELECT " + columns + " FROM Kinds");
                    // .Result blocks inside the queued action for the row count. The asserted 31
                    // shows that every row fit within the 300 KB limit.
                    written = JsonExtension.WriteTableIntoStreamLimitedBySize("Narrow", conn, json, CancellationToken.None, 300 * 1024).Result;
                });
                Assert.Equal(31, written);

                // Reads from a new stream over a copy of the written bytes, so it starts at the
                // beginning. The rows go into the target's Kinds table, where Data and Uid stay
                // null and are not compared.
                using (var writer = new JsonTableContent2DbWriter("Kinds", target.DatabaseQueue, CancellationToken.None))
                    Assert.Equal(31, await writer.InsertValues(new StreamReader(new MemoryStream(json.ToArray()))));

                List<string> expected = null, actual = null, expectedClasses = null, actualClasses = null;
                source.DatabaseQueue.ExecuteSync(conn => { expected = Rows(conn, columns); expectedClasses = StorageClasses(conn, columns); });
                target.DatabaseQueue.ExecuteSync(conn => { actual = Rows(conn, columns); actualClasses = StorageClasses(conn, columns); });
                Assert.Equal(expected, actual);
                // Equal storage classes as well as equal text show that no integer came back as a
                // real or as text.
                Assert.Equal(expectedClasses, actualClasses);
            }
        }

        [Fact]
        public async Task BlobAndGuidColumnsComeBackFromTheirJsonText()
        {
            const string columns = "ID,Number,Ratio,Name,Data,Uid";
            using (var source = NewDatabase())
            using (var target = NewDatabase())
            {
                source.DatabaseQueue.ExecuteSync(Fill);
                var json = new StringBuilder();
                await source.DatabaseQueue.ExecuteAsync(conn =>
                {
                    // Disposing the JsonTextWriter flushes it into the StringBuilder before json
                    // is read below.
                    using (var writer = new JsonTextWriter(new StringWriter(json)))
                        JsonExtension.WriteTableIntoStream("Kinds", conn, writer, CancellationToken.None).Wait();
                });

                await target.DatabaseQueue.ExecuteAsync(conn =>
                    JsonExtension.InsertContentIntoTable(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(json.ToString()))), "Kinds", conn,
                        (table, names) => FtmDbFileHelper.GetSpecificDataTypeReader(conn, table, names), CancellationToken.None).Wait());

                List<string> expected = null, actual = null, expectedClasses = null, actualClasses = null;
                source.DatabaseQueue.ExecuteSync(conn => { expected = Rows(conn, columns); expectedClasses = StorageClasses(conn, columns); });
                target.DatabaseQueue.ExecuteSync(conn => { actual = Rows(conn, columns); actualClasses = StorageClasses(conn, columns); });
                Assert.Equal(expected, actual);
                Assert.Equal(expectedClasses, actualClasses);
            }
        }
    }
}
