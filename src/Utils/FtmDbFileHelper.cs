/*
 * Inspects SQLite table schemas to find columns whose JSON values need special conversion, and
 * decodes base64 text into Guid or byte-array values. Both schema methods run a query that returns
 * no rows, so only column metadata is loaded. Any failure leaves an empty or partly filled
 * dictionary instead of throwing. A separate check reports whether every sync table is empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using FTM.Data.DF.SQLiteImpl.DataObjectProvider;
using FTM.Data.DF.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.Utils
{
    internal static class FtmDbFileHelper
    {
        /// <summary>
        /// Keys are column captions. Only Guid and byte[] columns get a reader, and all other
        /// columns are absent from the result.
        /// </summary>
        public static Dictionary<string, Func<object, object>> GetSpecificDataTypeReader(SQLiteConnection conn,
            string tableName, string[] columnsName)
        {
            var res = new Dictionary<string, Func<object, object>>();
            try
            {
                // get data table info
                using (var adapter = new SQLiteDataAdapter("select * from " + QuoteIdentifier(tableName) + " where 0 = 1", conn))
                using (var dataSet = new DataSet())
                {
                    // Because "where 0 = 1" matches no rows, Fill creates only the table's
                    // columns, typed from the schema the provider reports.
                    adapter.Fill(dataSet);

                    foreach (DataColumn column in dataSet.Tables[0].Columns)
                    {
                        if (column.DataType == typeof(Guid))
                            res[column.Caption] = ReadGuidValue;
                        else if (column.DataType == typeof(byte[]))
                            res[column.Caption] = ReadByteArrayValue;
                    }
                }
            }
            catch (Exception)
            {
                // just a try, is not vitally important
            }

            return res;
        }
        
        /// <summary>
        /// Same schema probe as GetSpecificDataTypeReader, with DateTime columns added.
        /// </summary>
        public static Dictionary<string, Type> GetColumnsForCustomConverting(SQLiteConnection conn,
            string tableName)
        {
            var res = new Dictionary<string, Type>();
            try
            {
                // get data table info
                using (var adapter = new SQLiteDataAdapter("select * from " + QuoteIdentifier(tableName) + " where 0 = 1", conn))
                using (var dataSet = new DataSet())
                {
                    adapter.Fill(dataSet);

                    foreach (DataColumn column in dataSet.Tables[0].Columns)
                    {
                        if (column.DataType == typeof(Guid))
                            res[column.Caption] = typeof(Guid);
                        else if (column.DataType == typeof(byte[]))
                            res[column.Caption] = typeof(byte[]);
                        else if (column.DataType == typeof(DateTime))
                            res[column.Caption] = typeof(DateTime);
                    }
                }
            }
            catch (Exception)
            {
                // just a try, is not vitally important
            }

            return res;
        }

        private static string QuoteIdentifier(string identifier)
        {
            // Wraps the name in double quotes and doubles any quote inside it, so my"table becomes
            // "my""table". Null becomes "".
            return "\"" + (identifier ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// An optional "base64:" prefix (7 characters, any case) is stripped. Input that is not a
        /// string becomes null, and Convert.FromBase64String throws on null. The Guid constructor
        /// needs exactly 16 decoded bytes.
        /// </summary>
        internal static object ReadGuidValue(object jsonValue)
        {
            string rawRes = jsonValue as string;
            if (rawRes?.StartsWith("base64:", StringComparison.OrdinalIgnoreCase) == true)
                rawRes = rawRes.Substring(7, rawRes.Length - 7);
            byte[] bytes = Convert.FromBase64String(rawRes);
            return new Guid(bytes);
        }
        
        internal static object ReadByteArrayValue(object jsonValue)
        {
            string rawRes = jsonValue as string;
            if (rawRes?.StartsWith("base64:", StringComparison.OrdinalIgnoreCase) == true)
                rawRes = rawRes.Substring(7, rawRes.Length - 7);
            // Unlike ReadGuidValue, empty, whitespace or non-string input returns null instead of
            // throwing.
            if (string.IsNullOrWhiteSpace(rawRes))
                return null;
            return Convert.FromBase64String(rawRes);
        }
        
        internal static bool IsAllSyncTablesAreEmpty(SQLiteConnection conn)
        {
            // Stays true when there are no sync tables. The loop stops at the first table with any
            // rows.
            bool res = true;
            using (SQLiteCommand cmd = new SQLiteCommand(conn))
            {
                foreach (string syncTable in SqLiteJournalProvider.SyncTablesWithIdStrings)
                {
                    // Table names are appended unquoted.
                    cmd.CommandText = "SELECT count() FROM " + syncTable;
                    res = cmd.ExecuteScalar().ToInt64() == 0L;
                    if (!res)
                        break;
                }
            }

            return res;
        }
    }
}
