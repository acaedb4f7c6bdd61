using FTM.Data.DF.DataObjectProvider.Journal;
using FTM.Shared;
using FTM.Shared.CloudSerialization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Utils
{
	/// <summary>
	/// Helpers that move table rows between SQLite and JSON arrays of column-to-value objects;
	/// every method runs its work on a task started with the given cancellation token.
	/// </summary>
	public static class JsonExtension
	{
		/// <summary>
		/// Wraps a name in double quotes and doubles any embedded quote, so "a"b" becomes
		/// "\"a\"\"b\"\"" in SQL terms.
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// Reads a JSON array of row objects and inserts them into tableName on conn, in batches of
		/// 20, 10 or 1 rows; an empty array writes nothing.
		/// </summary>
		public static Task InsertContentIntoTable(this StreamReader tableContentJsonStream, string tableName, SQLiteConnection conn, CancellationToken cancelToken)
		{
			return Task.Factory.StartNew(() => 
			{
				using (var jsTextReader = new JsonTextReader(tableContentJsonStream))
				{
					var jsSerializer = new JsonSerializer();
                    var valuesDataConvertert = new ValuesDataConverter(tableName); jsSerializer.Converters.Add(valuesDataConvertert);
					var data = jsSerializer.Deserialize<List<Dictionary<string, object>>>(jsTextReader);
					if (data.Count == 0)
						return;
					// Column order is taken from the first row only; every later row is looked up
					// by these names, so a row missing one of them throws KeyNotFoundException.
					string[] columnNames = new string[data[0].Keys.Count];
					data[0].Keys.CopyTo(columnNames, 0);
					string[] columnNamesWithRemap = null;
					// Cloud column names may differ from local ones; the remapped names go into
					// the column list, while the original names are still used to read values from
					// each row.
					var remap = TableDescriptionRemapInfo.GetFromCloudRemapColumnNames(tableName);
					if (remap == null)
					{
						columnNamesWithRemap = columnNames;
					}
					else
					{
						columnNamesWithRemap = new string[columnNames.Length];
						for (int i = 0; i < columnNames.Length; i++)
						{
							string remapedName;
							if (remap.TryGetValue(columnNames[i], out remapedName))
							{
								columnNamesWithRemap[i] = remapedName;
							}
							else
							{
								columnNamesWithRemap[i] = columnNames[i];
							}
						}
					}
					string tableColumnNames = string.Join(",", columnNamesWithRemap.Select(QuoteIdentifier));
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < columnNames.Length; i++)
					{
						sb.Append("?,");
					}
					var valuesNames = sb.ToString(0, sb.Length - 1);
					// The table name is inserted unquoted, unlike the column names.
					var insertCmdTextBase = $"INSERT INTO {tableName} ({tableColumnNames}) VALUES({valuesNames})";
					sb.Clear();

					for (int irec = 0; irec < 10; irec++)
					{
						sb.Append('(');
						sb.Append(valuesNames);
						sb.Append("),");
					}
					var insertCmdText10 = $"INSERT INTO {tableName} ({tableColumnNames}) VALUES " + sb.ToString(0, sb.Length - 1);
					// Doubles the ten-row group text, minus the final comma, to get twenty row
					// groups without building them again.
					var insertCmdText20 = $"INSERT INTO {tableName} ({tableColumnNames}) VALUES " + sb.ToString() + sb.ToString(0, sb.Length - 1);

					var dbCmd20 = new SQLiteCommand(conn);
					dbCmd20.CommandText = insertCmdText20;
					var dbCmd10 = new SQLiteCommand(conn);
					dbCmd10.CommandText = insertCmdText10;
					var dbCmd1 = new SQLiteCommand(conn);
					dbCmd1.CommandText = insertCmdTextBase;

					// One parameter object per placeholder of the largest (20-row) command; a
					// batch of n rows reuses the first n times column-count entries.
					var paramCount = data[0].Keys.Count * 20;
					var paramsCache = new List<SQLiteParameter>(paramCount);
					for (int i = 0; i < paramCount; i++)
					{
						paramsCache.Add(new SQLiteParameter());
					}

					try
					{
						int recordsNotWritten = data.Count;
						// Rows are taken from the end of the list backwards, so they are inserted
						// in reverse order; with 25 rows the batches are 20, then 1 five times.
						while (recordsNotWritten > 0)
						{
							SQLiteCommand execCmd = null;
							int curCmdRecordsCount = 0;
							if (recordsNotWritten >= 20)
							{
								// Parameters are cleared before each batch because the same cached
								// objects are added again with new values.
								dbCmd20.Parameters.Clear();
								execCmd = dbCmd20;
								curCmdRecordsCount = 20;
							}
							else if (recordsNotWritten >= 10)
							{
								dbCmd10.Parameters.Clear();
								execCmd = dbCmd10;
								curCmdRecordsCount = 10;
							}
							else
							{
								dbCmd1.Parameters.Clear();
								execCmd = dbCmd1;
								curCmdRecordsCount = 1;
							}
							for (int i = 0; i < curCmdRecordsCount; i++)
							{
								recordsNotWritten--;
								var rec = data[recordsNotWritten];
								for (int j = 0; j < columnNames.Length; j++)
								{
									var param = paramsCache[i * columnNames.Length + j];
									// Resets the type inferred from the previous value so each new
									// value gets its own type.
									param.ResetDbType();
									param.Value = rec[columnNames[j]];
									execCmd.Parameters.Add(param);
								}
							}
							execCmd.ExecuteNonQuery();
							// Cancellation is checked only after a batch has run, so rows already
							// written stay in the table.
							cancelToken.ThrowIfCancellationRequested();
						}
					}
					finally
					{
						dbCmd1.Dispose();
						dbCmd10.Dispose();
						dbCmd20.Dispose();
					}
				}
			}, cancelToken);

		}

		/// <summary>
		/// Same as the overload above, but without the values converter; specificDataTypeReader
		/// returns, per column, a function that turns the JSON value into the value to store, and
		/// columns without an entry are stored as read.
		/// </summary>
		public static Task InsertContentIntoTable(StreamReader tableContentJsonStream, string tableName, SQLiteConnection conn, Func<string, string[], Dictionary<string, Func<object, object>>> specificDataTypeReader, CancellationToken cancelToken)
		{
			return Task.Factory.StartNew(() =>
			{
				using (var jsTextReader = new JsonTextReader(tableContentJsonStream))
				{
					var jsSerializer = new JsonSerializer();
					var data = jsSerializer.Deserialize<List<Dictionary<string, object>>>(jsTextReader);
					if (data.Count == 0)
						return;
					string[] columnNames = new string[data[0].Keys.Count];
					data[0].Keys.CopyTo(columnNames, 0);
					var specifixDataTypeInfo = specificDataTypeReader(tableName, columnNames);
					string[] columnNamesWithRemap = null;
					var remap = TableDescriptionRemapInfo.GetFromCloudRemapColumnNames(tableName);
					if (remap == null)
					{
						columnNamesWithRemap = columnNames;
					}
					else
					{
						columnNamesWithRemap = new string[columnNames.Length];
						for (int i = 0; i < columnNames.Length; i++)
						{
							string remapedName;
							if (remap.TryGetValue(columnNames[i], out remapedName))
							{
								columnNamesWithRemap[i] = remapedName;
							}
							else
							{
								columnNamesWithRemap[i] = columnNames[i];
							}
						}
					}
					string tableColumnNames = string.Join(",", columnNamesWithRemap.Select(QuoteIdentifier));
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < columnNames.Length; i++)
						sb.Append("?,");
					var valuesNames = sb.ToString(0, sb.Length - 1);
					var insertCmdTextBase = $"INSERT INTO {tableName} ({tableColumnNames}) VALUES({valuesNames})";
					sb.Clear();
					for (int irec = 0; irec < 10; irec++)
					{
						sb.Append('(');
						sb.Append(valuesNames);
						sb.Append("),");
					}

					var insertCmdText10 = $"INSERT INTO {tableName} ({tableColumnNames}) VALUES " + sb.ToString(0, sb.Length - 1);
					var insertCmdText20 = $"INSERT INTO {tableName} ({tableColumnNames}) VALUES " + sb.ToString() + sb.ToString(0, sb.Length - 1);

					var dbCmd20 = new SQLiteCommand(conn);
					dbCmd20.CommandText = insertCmdText20;
					var dbCmd10 = new SQLiteCommand(conn);
					dbCmd10.CommandText = insertCmdText10;
					var dbCmd1 = new SQLiteCommand(conn);
					dbCmd1.CommandText = insertCmdTextBase;

					var paramCount = data[0].Keys.Count * 20;
					var paramsCache = new List<SQLiteParameter>(paramCount);
					for (int i = 0; i < paramCount; i++)
					{
						paramsCache.Add(new SQLiteParameter());
					}

					try
					{
						int recordsNotWritten = data.Count;
						while (recordsNotWritten > 0)
						{
							SQLiteCommand execCmd = null;
							int curCmdRecordsCount = 0;
							if (recordsNotWritten >= 20)
							{
								dbCmd20.Parameters.Clear();
								execCmd = dbCmd20;
								curCmdRecordsCount = 20;
							}
							else if (recordsNotWritten >= 10)
							{
								dbCmd10.Parameters.Clear();
								execCmd = dbCmd10;
								curCmdRecordsCount = 10;
							}
							else
							{
								dbCmd1.Parameters.Clear();
								execCmd = dbCmd1;
								curCmdRecordsCount = 1;
							}
							for (int i = 0; i < curCmdRecordsCount; i++)
							{
								recordsNotWritten--;
								var rec = data[recordsNotWritten];
								for (int j = 0; j < columnNames.Length; j++)
								{
									var param = paramsCache[i * columnNames.Length + j];
									param.ResetDbType();
									if (!specifixDataTypeInfo.ContainsKey(columnNames[j]))
									{
										param.Value = rec[columnNames[j]];
									}
									else
									{
										param.Value = specifixDataTypeInfo[columnNames[j]](rec[columnNames[j]]);
									}
									execCmd.Parameters.Add(param);
								}
							}
							execCmd.ExecuteNonQuery();
							cancelToken.ThrowIfCancellationRequested();
						}
					}
					finally
					{
						dbCmd1.Dispose();
						dbCmd10.Dispose();
						dbCmd20.Dispose();
					}
				}
			}, cancelToken);
		}

		/// <summary>
		/// Writes all rows, or a LIMIT/OFFSET window of them, as one JSON array; a negative count
		/// becomes LIMIT -1, which SQLite reads as no limit, and a negative start becomes OFFSET 0.
		/// </summary>
		public static Task WriteTableIntoStream(string tableName, SQLiteConnection conn, JsonWriter destStream, CancellationToken cancelToken, long startIndex = -1, long count = -1)
		{
			return Task.Factory.StartNew(() =>
			{
				var tableCmdText = $"SELECT * FROM {tableName}";
				if (startIndex > -1 || count > -1)
				{
					var limitString = string.Format(" LIMIT {0} OFFSET {1}", count<0?-1: count, startIndex<0? 0 : startIndex);
					tableCmdText += limitString;
				}
				using (var tableCmd = new SQLiteCommand(tableCmdText, conn))
				{
					// All rows are held in memory before serializing begins.
					List<Dictionary<string, object>> recordsValues = new List<Dictionary<string, object>>();
					using (var reader = tableCmd.ExecuteReader())
					{
						string[] columnsNames = new string[reader.FieldCount];
						for (int i = 0; i < reader.FieldCount; i++)
						{
							// Interned so every row's dictionary shares the same key string
							// instances.
							string internedName = string.Intern(reader.GetName(i));
							columnsNames[i] = internedName;
						}
						while (reader.Read())
						{
							Dictionary<string, object> curColumns2Values = new Dictionary<string, object>();
							for (int i = 0; i < reader.FieldCount; i++)
							{
								string curColumnName = columnsNames[i];
								object curValue = null;
								if (!reader.IsDBNull(i))
								{
									curValue = reader.GetValue(i);
								}
								curColumns2Values.Add(curColumnName, curValue);
							}
							recordsValues.Add(curColumns2Values);
						}
						cancelToken.ThrowIfCancellationRequested();
					}
					JsonSerializer serializer = new JsonSerializer();
                    var valuesDataConvertert = new ValuesDataConverter(tableName); serializer.Converters.Add(valuesDataConvertert);
					serializer.NullValueHandling = NullValueHandling.Include;
					serializer.Serialize(destStream, recordsValues);
				}
			}, cancelToken);
		}

        /// <summary>
        /// Writes rows as a JSON array until the byte or record limit is reached and returns how
        /// many rows were written.
        /// </summary>
        public static Task<int> WriteTableIntoStreamLimitedBySize(string tableName, SQLiteConnection conn, Stream destStream, CancellationToken cancelToken, int maxSizeInBytes, long startIndex = -1, int maxRecordsCount = -1)
        {
            return Task.Factory.StartNew<int>(() =>
            {
                var calcBytesCountStreamProxy = new CalcBytesCountStreamProxy(destStream);
                using (var sw = new StreamWriter(calcBytesCountStreamProxy))
                {
                    using (var jw = new JsonTextWriter(sw))
                    {
                        var serializer = new JsonSerializer();
                        var valuesDataConvertert = new ValuesDataConverter(tableName); serializer.Converters.Add(valuesDataConvertert);
                        serializer.NullValueHandling = NullValueHandling.Include;
                        jw.WriteStartArray();

                        int curRecordsCount = 0;
                        var tableCmdText = $"SELECT * FROM {tableName}";
                        if (startIndex > -1 || maxRecordsCount > -1)
                        {
                            var limitString = string.Format(" LIMIT {0} OFFSET {1}", maxRecordsCount < 0 ? -1 : maxRecordsCount, startIndex < 0 ? 0 : startIndex);
                            tableCmdText += limitString;
                        }
                        using (var tableCmd = new SQLiteCommand(tableCmdText, conn))
                        {
                            using (var reader = tableCmd.ExecuteReader())
                            {
                                string[] columnsNames = new string[reader.FieldCount];
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    string internedName = string.Intern(reader.GetName(i));
                                    columnsNames[i] = internedName;
                                }

								// Columns listed here are left out of the output, or written with
								// the given replacement value when that value is not null.
								var skippedCols = TableDescriptionRemapInfo.GetSkippedIndexes(tableName, columnsNames);
                                // One dictionary is reused for every row; it is cleared before
                                // each row is filled.
                                var curColumns2Values = new Dictionary<string, object>();
								// The size check runs before a row is written, so the output can
								// pass maxSizeInBytes by one row; bytes still buffered in the
								// writers are not counted yet. A row is also read from the reader
								// before the limits are tested.
								while (reader.Read() && calcBytesCountStreamProxy.TotalBytesWrote < maxSizeInBytes && (maxRecordsCount >= 0 ? (curRecordsCount <= maxRecordsCount) : true))
                                {
                                    curColumns2Values.Clear();
									object valueRemap = null;
									for (int i = 0; i < reader.FieldCount; i++)
                                    {
										string columnName = columnsNames[i];
										if (skippedCols?.TryGetValue(i, out valueRemap) == true)
										{
											if(valueRemap != null)
											{
												curColumns2Values.Add(columnName, valueRemap);
											}
											continue;
										}
										object value = null;
										if (!reader.IsDBNull(i))
										{
											value = reader.GetValue(i);
										}
										curColumns2Values.Add(columnName, value);
									}
									serializer.Serialize(jw, curColumns2Values);
                                    curRecordsCount++;
                                }
                                cancelToken.ThrowIfCancellationRequested();
                            }
                        }
                        jw.WriteEndArray();
                        return curRecordsCount;
                    }
                }
            }, cancelToken);

        }

        /// <summary>
        /// Serializes journal records from the current position of the enumerator; stops after the
        /// record that reaches the size or count limit, so at least one record is written if any
        /// exist, and returns the number written.
        /// </summary>
        public static Task<int> WriteJournalRecordsIntoStreamLimitedBySize(IEnumerator<JournalRecord> records, Stream destStream, CancellationToken cancelToken, int maxSizeInBytes, int maxRecordsCount = -1)
        {
            return Task.Factory.StartNew<int>(() =>
            {
                var calcBytesCountStreamProxy = new CalcBytesCountStreamProxy(destStream);
                using (var sw = new StreamWriter(calcBytesCountStreamProxy))
                {
                    using (var jw = new JsonTextWriter(sw))
                    {
                        var serializer = new JsonSerializer();
                        var journalRecordConv = new JournalRecordConverter(); serializer.Converters.Add(journalRecordConv);
                        jw.WriteStartArray();
                        int curRecordsCount = 0;
                        while(records.MoveNext())
						{
                            serializer.Serialize(jw, records.Current);
                            curRecordsCount++;
                            if (calcBytesCountStreamProxy.TotalBytesWrote >= maxSizeInBytes)
                                break;
                            if (maxRecordsCount >= 0 && curRecordsCount >= maxRecordsCount)
                                break;
                            cancelToken.ThrowIfCancellationRequested();
                        }
                        jw.WriteEndArray();
                        return curRecordsCount;
                    }
                }
            }, cancelToken);
        }
    }
}
