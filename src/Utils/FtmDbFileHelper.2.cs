/*
 * Helpers for a SQLite database used by synchronization. Two methods read a table's schema, with
 * no rows, to find the columns whose values need special conversion. One set maps Guid and byte[]
 * columns to the decoders below, which turn optionally "base64:"-prefixed text into values. The
 * other also lists DateTime columns by type. A further method checks whether every sync table is
 * empty. Table names are always double-quoted before being put into SQL.
 */
using FTM.Data.DB;
using FTM.Data.DF.SQLiteImpl.DataObjectProvider;
using FTM.Shared;
using FTM.Shared.Services;
using FTM.Shared.Utils;
using FTM.Shared.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

using ConversionFunctions = System.Collections.Generic.Dictionary<string, System.Func<object, object>>;
using FTM.Data.DF.Utils;
using Newtonsoft.Json.Linq;

namespace Sync.JALTALOR.Utils
{
    internal static class FtmDbFileHelper
    {

        /// <summary>
        /// Keys are column captions and values are decoders; columns of any other type have no
        /// entry. Any failure is swallowed and the entries collected so far are returned, possibly
        /// none.
        /// </summary>
        public static ConversionFunctions GetSpecificDataTypeReader(SQLiteConnection conn, string tableName, string[] columnsName)
        {
            var res = new Dictionary<string, Func<object, object>>();
            try
            {
                // The condition "0 = 1" matches no row, so Fill loads only the column schema.
                using (var sqlAdapter = new SQLiteDataAdapter("select * from " + QuoteIdentifier(tableName) + " where 0 = 1", conn))
                {
                    using (var ds = new DataSet())
                    {
                        sqlAdapter.Fill(ds);
                        foreach (DataColumn column in ds.Tables[0].Columns)
                        {
                            // определяем тип поля
                            if (column.DataType == typeof(Guid))
                            {
                                res[column.Caption] = ReadGuidValue;
                            }
                            else if (column.DataType == typeof(byte[]))
                            {
                                res[column.Caption] = ReadByteArrayValue;
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
            return res;
        }

        /// <summary>
        /// Same schema read as above, but it returns the .NET type of each Guid, byte[] or DateTime
        /// column instead of a decoder; errors again give a partial or empty result.
        /// </summary>
        public static Dictionary<string, Type> GetColumnsForCustomConverting(SQLiteConnection conn, string tableName)
        {
            var res = new Dictionary<string, Type>();
            try
            {
                using (var sqlAdapter = new SQLiteDataAdapter("select * from " + QuoteIdentifier(tableName) + " where 0 = 1", conn))
                {
                    using (var ds = new DataSet())
                    {
                        sqlAdapter.Fill(ds);
                        foreach (DataColumn column in ds.Tables[0].Columns)
                        {
                            // определяем тип поля
                            if (column.DataType == typeof(Guid))
                            {
                                res[column.Caption] = typeof(Guid);
                            }
                            else if (column.DataType == typeof(byte[]))
                            {
                                res[column.Caption] = typeof(byte[]);
                            }
                            else if (column.DataType == typeof(DateTime))
                            {
                                res[column.Caption] = typeof(DateTime);
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
            return res;
        }

        /// <summary>
        /// The prefix check ignores case, so "BASE64:" is stripped too; 7 is the length of
        /// "base64:". A non-string value makes guidString null, and decoding null throws. A Guid
        /// needs exactly 16 decoded bytes.
        /// </summary>
        internal static object ReadGuidValue(object jsonValue)
        {
            string guidString = jsonValue as string;

            if (guidString?.StartsWith("base64:", StringComparison.OrdinalIgnoreCase) == true)
            {
                guidString = guidString.Substring(7, guidString.Length - 7);
            }

            byte[] bytes = Convert.FromBase64String(guidString);
            return new Guid(bytes);
        }

        /// <summary>
        /// Unlike the Guid reader, null, whitespace or a bare "base64:" prefix returns null instead
        /// of throwing.
        /// </summary>
        internal static object ReadByteArrayValue(object jsonValue)
        {
            string blobString = jsonValue as string;

            if (blobString?.StartsWith("base64:", StringComparison.OrdinalIgnoreCase) == true)
            {
                blobString = blobString.Substring(7, blobString.Length - 7);
            }

            if (string.IsNullOrWhiteSpace(blobString))
            {
                return null;
            }

            return Convert.FromBase64String(blobString);
        }

        /// <summary>
        /// Returns true when the configured table list is empty; otherwise it stops at the first
        /// table with any row.
        /// </summary>
        internal static bool IsAllSyncTablesAreEmpty(SQLiteConnection conn)
        {
            bool isEmpty = true;
            using (var cmd = new SQLiteCommand(conn))
            {
                foreach (string tableName in SqLiteJournalProvider.SyncTablesWithIdStrings)
                {
                    cmd.CommandText = "SELECT count() FROM " + QuoteIdentifier(tableName);
                    isEmpty = cmd.ExecuteScalar().ToInt64() == 0;
                    if (!isEmpty)
                    {
                        break;
                    }
                }
            }
            return isEmpty;
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles embedded quotes, so my"t becomes "my""t";
        /// null becomes "".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
