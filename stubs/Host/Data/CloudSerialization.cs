// Stands in for the host program (FTM.Shared.CloudSerialization): the JSON form of table rows that the sync
// engine uploads and downloads, the columns it leaves out, and the stream proxy that counts what is written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FTM.Data.DB.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FTM.Shared.CloudSerialization
{
    /// <summary>
    /// A row of one table as a JSON object of column to value. BLOB values travel as base64, GUID values as the
    /// base64 of their 16 bytes, DATETIME values as ISO 8601 text; reading turns each value back into its column's type.
    /// </summary>
    public class ValuesDataConverter : JsonConverter
    {
        private readonly string _tableName;

        public ValuesDataConverter(string tableName)
        {
            _tableName = tableName;
        }

        public override bool CanConvert(Type objectType) => typeof(IDictionary<string, object>).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            foreach (var column in (IDictionary<string, object>)value)
            {
                writer.WritePropertyName(column.Key);
                writer.WriteValue(column.Value is Guid guid ? Convert.ToBase64String(guid.ToByteArray()) : column.Value);
            }
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var dateParseHandling = reader.DateParseHandling;
            reader.DateParseHandling = DateParseHandling.None;
            try
            {
                var row = new Dictionary<string, object>();
                while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
                {
                    var column = (string)reader.Value;
                    reader.Read();
                    row[column] = ToColumnType(_tableName, column, JToken.ReadFrom(reader));
                }
                return row;
            }
            finally
            {
                reader.DateParseHandling = dateParseHandling;
            }
        }

        internal static Dictionary<string, object> ReadValues(string tableName, JObject values)
        {
            return values?.Properties().ToDictionary(p => p.Name, p => ToColumnType(tableName, p.Name, p.Value)) ?? new Dictionary<string, object>();
        }

        private static object ToColumnType(string tableName, string column, JToken token)
        {
            return ToColumnType(tableName, column, token is JValue value ? value.Value : token.ToString(Formatting.None));
        }

        /// <summary>Turns a value read from JSON or from the journal into the type of its column in the tree's schema.</summary>
        internal static object ToColumnType(string tableName, string column, object value)
        {
            if (value == null || value is DBNull)
                return null;
            switch (TreeSchema.GetColumnType(tableName, column))
            {
                case "INTEGER":
                    return value is bool flag ? (flag ? 1L : 0L) : Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case "REAL":
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case "TEXT":
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                case "BLOB":
                    return value is string text ? Convert.FromBase64String(text.StartsWith("base64:", StringComparison.OrdinalIgnoreCase) ? text.Substring(7) : text) : value;
                case "GUID":
                    return value is string uid ? new Guid(Convert.FromBase64String(uid.StartsWith("base64:", StringComparison.OrdinalIgnoreCase) ? uid.Substring(7) : uid)) : value;
                case "DATETIME":
                    return value is string date ? DateTime.Parse(date, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : value;
                default:
                    return value;
            }
        }
    }

    public static class TableDescriptionRemapInfo
    {
        /// <summary>
        /// Columns left out of a table's upload (null) or sent with a fixed value: thumbnails travel as media,
        /// a file's modified time is taken from the downloaded file, a filter's result set is made anew.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, object>> SkippedColumns = new Dictionary<string, Dictionary<string, object>>
        {
            ["MediaFile"] = new Dictionary<string, object> { ["Thumbnail"] = null, ["ModifiedTime"] = null },
            ["DynamicFilter"] = new Dictionary<string, object> { ["ResultSetIsReady"] = 0L },
        };

        /// <summary>Cloud column name to local column name; null, as the stand-in's columns keep their names in the cloud.</summary>
        public static IDictionary<string, string> GetFromCloudRemapColumnNames(string tableName)
        {
            return null;
        }

        /// <summary>Column index to the value sent in its place (null: left out); null when no column of the table is skipped.</summary>
        public static IDictionary<int, object> GetSkippedIndexes(string tableName, string[] columnNames)
        {
            if (!SkippedColumns.TryGetValue(tableName, out var skipped))
                return null;
            return Enumerable.Range(0, columnNames.Length).Where(i => skipped.ContainsKey(columnNames[i])).ToDictionary(i => i, i => skipped[columnNames[i]]);
        }
    }

    /// <summary>Passes writes on to the inner stream and counts their bytes; disposing it leaves the inner stream open.</summary>
    public class CalcBytesCountStreamProxy : Stream
    {
        private readonly Stream _inner;

        public CalcBytesCountStreamProxy(Stream inner)
        {
            _inner = inner;
        }

        public long TotalBytesWrote { get; private set; }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _inner.Write(buffer, offset, count);
            TotalBytesWrote += count;
        }

        public override void Flush() => _inner.Flush();
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => TotalBytesWrote;
        public override long Position { get => TotalBytesWrote; set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
