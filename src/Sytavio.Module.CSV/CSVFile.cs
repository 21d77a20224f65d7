/*
 * Turns semicolon-separated text into rows of CSVEntry cells and wraps those rows in one of four
 * file types for lookup by index or by header name. Every CSVParser entry point goes through
 * RawParseCSVString, which splits the text into lines and fields and checks that each kept line
 * has as many fields as the first. The header-aware types keep the raw rows for counts and header
 * lists, plus a lookup that the parser builds from those rows. Their LineCount or ColumnCount
 * leaves out the header row or column. Cells stay strings and are converted only when a typed
 * property is read.
 */
using System.Collections.Generic;
using System.IO;
using System;

using System.Text.RegularExpressions;
using UnityEngine;

namespace Sytavio.Module.CSV
{
	/// <summary>
	/// Holds one cell. Each typed property converts StringValue again on every read, and nothing is
	/// cached.
	/// </summary>
	public class CSVEntry
	{
		public string StringValue;

		public float FloatValue => StringValue.ToFloat();
		public decimal DecimalValue => StringValue.ToDecimal();
		public double DoubleValue => StringValue.ToDouble();
		public bool BoolValue => StringValue.ToBool();
		public int IntValue => StringValue.ToInt();

		public CSVEntry( string value ) => StringValue = value;

		public override string ToString() => StringValue;
	}

	public class CSVFile
	{
		protected List<CSVEntry[]> m_RawValues;

		public CSVFile( List<CSVEntry[]> rawValues )
		{
			m_RawValues = rawValues;
		}

		public CSVEntry this[int lineIndex, int columnIndex] => m_RawValues[lineIndex][columnIndex];

		public virtual int LineCount => m_RawValues.Count;
		/// <summary>
		/// Reads row 0, so an empty file throws here. When the file is built by CSVParser, all rows
		/// share this length because uneven lines are rejected.
		/// </summary>
		public virtual int ColumnCount => m_RawValues[0].Length;
	}

	public class CSVFileWithLineHeaders : CSVFile
	{
		Dictionary<string, CSVEntry[]> m_Values;

		public override int ColumnCount => m_RawValues[0].Length - 1;

		public CSVFileWithLineHeaders( List<CSVEntry[]> rawValues, Dictionary<string, CSVEntry[]> values ) :
			base( rawValues )
		{
			m_Values = values;
		}

		/// <summary>
		/// m_Values maps each row's first cell to the row's remaining cells, so column index 0 here
		/// is raw column 1.
		/// </summary>
		public CSVEntry this[string lineName, int columnIndex] => m_Values[lineName][columnIndex];

		public List<string> GetLineHeaders()
		{
			List<string> output = new List<string>();
			// LineCount is not reduced for this type, so row 0 counts as data and its first cell
			// is the first header returned.
			for ( int i = 0; i < LineCount; i++ )
			{
				output.Add( m_RawValues[i][0].StringValue );
			}

			return output;
		}
	}

	public class CSVFileWithColumnHeaders : CSVFile
	{
		List<Dictionary<string, CSVEntry>> m_Values;

		/// <summary>
		/// Leaves out the header row: 4 raw rows give 3 data lines, and line index 0 in the string
		/// indexer is raw row 1.
		/// </summary>
		public override int LineCount => m_RawValues.Count - 1;

		public CSVFileWithColumnHeaders( List<CSVEntry[]> rawValues,
			List<Dictionary<string, CSVEntry>> values ) : base( rawValues )
		{
			m_Values = values;
		}

		public CSVEntry this[int lineIndex, string columnName] => m_Values[lineIndex][columnName];

		public CSVEntry[] GetColumn( string columnName )
		{
			// Returns one cell per data row, in file order. An unknown column name throws
			// KeyNotFoundException from the dictionary.
			CSVEntry[] output = new CSVEntry[m_Values.Count];
			for ( int i = 0; i < m_Values.Count; i++ )
				output[i] = this[i, columnName];

			return output;
		}

		public List<string> GetColumnHeaders()
		{
			List<string> output = new List<string>();
			// ColumnCount is not reduced for this type, so every cell of row 0 is a header.
			for ( int i = 0; i < ColumnCount; i++ )
			{
				output.Add( m_RawValues[0][i].StringValue );
			}

			return output;
		}
	}

	public class CSVFileWithLineAndColumnHeaders : CSVFile
	{
		Dictionary<string, Dictionary<string, CSVEntry>> m_Values;

		public override int LineCount => m_RawValues.Count - 1;
		public override int ColumnCount => m_RawValues[0].Length - 1;

		public CSVFileWithLineAndColumnHeaders( List<CSVEntry[]> rawValues,
			Dictionary<string, Dictionary<string, CSVEntry>> values ) :
			base( rawValues )
		{
			m_Values = values;
		}

		public CSVEntry this[string lineName, string columnName] => m_Values[lineName][columnName];

		public List<string> GetLineHeaders()
		{
			List<string> output = new List<string>();
			// Starts at 1 to skip the corner cell. LineCount is Count - 1, so the inclusive bound
			// reaches the last raw row.
			for ( int i = 1; i <= LineCount; i++ )
				output.Add( m_RawValues[i][0].StringValue );

			return output;
		}

		public List<string> GetColumnHeaders()
		{
			List<string> output = new List<string>();
			for ( int i = 1; i < ColumnCount + 1; i++ )
				output.Add( m_RawValues[0][i].StringValue );

			return output;
		}
	}

	public static class CSVParser
	{
		private const string FIELD_SEPARATOR = ";";
		private const string LINE_ENDING = "\n";

		public static CSVFile ParseCSVFile( string path )
		{
			// A missing path gives null rather than an exception. The TextAsset overloads have no
			// such check.
			if ( File.Exists( path ) )
			{
				return new CSVFile( RawParseCSVString( File.ReadAllText( path ) ) );
			}

			return null;
		}

		public static CSVFile ParseCSVFile( TextAsset asset )
		{
			return new CSVFile( RawParseCSVFile( asset ) );
		}

		public static CSVFileWithColumnHeaders ParseCSVFileWithColumnHeaders( TextAsset asset )
		{
			List<CSVEntry[]> rawValues = RawParseCSVFile( asset );

			List<Dictionary<string, CSVEntry>> values = new List<Dictionary<string, CSVEntry>>();

			// Row 0 supplies the keys, and an empty file throws on this index. Duplicate header
			// names overwrite each other, so the rightmost column with a given name wins.
			CSVEntry[] columns = rawValues[0];

			for ( int i = 1; i < rawValues.Count; ++i )
			{
				Dictionary<string, CSVEntry> lineEntries = new Dictionary<string, CSVEntry>();
				for ( int j = 0; j < columns.Length; ++j )
				{
					lineEntries[columns[j].StringValue] = rawValues[i][j];
				}

				values.Add( lineEntries );
			}

			return new CSVFileWithColumnHeaders( rawValues, values );
		}

		public static CSVFileWithLineHeaders ParseCSVFileWithLineHeaders( TextAsset asset )
		{
			List<CSVEntry[]> rawValues = RawParseCSVFile( asset );

			Dictionary<string, CSVEntry[]> values = new Dictionary<string, CSVEntry[]>();

			int columnCount = rawValues[0].Length;

			// Starts at 0, so the first row is also stored under its own first cell.
			// Dictionary.Add throws ArgumentException when two rows share a name.
			for ( int i = 0; i < rawValues.Count; ++i )
			{
				CSVEntry[] columns = new CSVEntry[columnCount - 1];
				for ( int j = 1; j < columnCount; ++j )
				{
					columns[j - 1] = rawValues[i][j];
				}

				values.Add( rawValues[i][0].StringValue, columns );
			}

			return new CSVFileWithLineHeaders( rawValues, values );
		}

		public static CSVFileWithLineAndColumnHeaders ParseCSVFileWithLineAndColumnHeaders( TextAsset asset )
		{
			List<CSVEntry[]> rawValues = RawParseCSVFile( asset );

			Dictionary<string, Dictionary<string, CSVEntry>> values =
				new Dictionary<string, Dictionary<string, CSVEntry>>();

			CSVEntry[] columns = rawValues[0];

			for ( int i = 1; i < rawValues.Count; ++i )
			{
				Dictionary<string, CSVEntry> lineEntries = new Dictionary<string, CSVEntry>();
				// Skips column 0, which holds the line names. The corner cell at row 0, column 0
				// is never used as a key.
				for ( int j = 1; j < columns.Length; ++j )
				{
					lineEntries[columns[j].StringValue] = rawValues[i][j];
				}

				values.Add( rawValues[i][0].StringValue, lineEntries );
			}

			return new CSVFileWithLineAndColumnHeaders( rawValues, values );
		}

		private static List<CSVEntry[]> RawParseCSVString( string data )
		{
			// Trailing whitespace is removed first, so a final newline does not create an empty
			// last line, and all-whitespace input returns an empty list.
			data = data.TrimEnd();

			string[] lines = Regex.Split( data, LINE_ENDING );

			var output = new List<CSVEntry[]>();

			int columnCount = -1;

			if ( data == "" )
				return output;

			for ( int i = 0; i < lines.Length; ++i )
			{
				// Trim removes the \r of Windows line endings. Blank lines are skipped but still
				// counted in i, so error line numbers match the file.
				string line = lines[i].Trim();
				if ( string.IsNullOrEmpty( line ) )
					continue;
				// There is no quoting: every semicolon starts a new field, and a trailing
				// semicolon adds an empty last field.
				string[] lineEntries = Regex.Split( line, FIELD_SEPARATOR );

				// Fix colunm count if it's the first entry
				if ( output.Count == 0 )
					columnCount = lineEntries.Length;

				if ( lineEntries.Length != columnCount )
				{
					throw new Exception( $"Line {i + 1} has an inconsistent number of arguments (expected {columnCount} got {lineEntries.Length})" );
				}

				var entries = new CSVEntry[columnCount];
				for ( int j = 0; j < columnCount; j++ )
				{
					entries[j] = new CSVEntry( lineEntries[j] );
				}

				output.Add( entries );
			}

			return output;
		}

		private static List<CSVEntry[]> RawParseCSVFile( TextAsset asset )
		{
			return RawParseCSVString( asset.text );
		}
	}
}
