// Stand-in for System.Data.SqlServerCe, the handheld's SQL Server Compact engine (Windows-only).
// It hands the work on to SQLite through Mono.Data.Sqlite, with only the members the program calls.
// The device's SQL is rewritten for SQLite before it runs: {d '...'} and {ts '...'} escapes and quoted
// 'yyyyMMdd HH:mm:ss' dates become 'yyyy-MM-dd HH:mm:ss' text, which compares by time, and
// "int identity(1, 1) PRIMARY KEY" becomes a column that numbers new rows itself.
// The Password in the connection string is accepted and not used: this SQLite has no encryption.
namespace System.Data.SqlServerCe
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using System.Text.RegularExpressions;
	using Mono.Data.Sqlite;

	public class SqlCeException : Exception
	{
		public SqlCeException(string message, Exception inner) : base(message, inner) { }
	}

	internal static class SqlCeDialect
	{
		internal const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		internal static string DataSource(string connectionString)
		{
			foreach (string part in connectionString.Split(';'))
			{
				int eq = part.IndexOf('=');
				if (eq > 0 && part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
					return part.Substring(eq + 1).Trim().Replace('\\', Path.DirectorySeparatorChar);
			}
			throw new ArgumentException("No Data Source in connection string");
		}

		internal static string Translate(string sql)
		{
			sql = Regex.Replace(sql, @"\{d\s*'(\d{4}-\d{2}-\d{2})'\s*\}", "'$1 00:00:00'", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\{ts\s*'(\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2})[^']*'\s*\}", "'$1'", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"'(\d{4})(\d{2})(\d{2}) (\d{2}:\d{2}:\d{2})'", "'$1-$2-$3 $4'");
			return Regex.Replace(sql, @"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)\s*PRIMARY\s+KEY",
				"INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
		}

		internal static object ToSqlite(object value)
		{
			if (value is DateTime)
				return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
			if (value is bool)
				return (bool)value ? 1 : 0;
			return value ?? DBNull.Value;
		}
	}

	public class SqlCeEngine
	{
		private string connectionString;

		public SqlCeEngine(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public void CreateDatabase()
		{
			string path = SqlCeDialect.DataSource(connectionString);
			if (File.Exists(path))
				throw new SqlCeException("The database file already exists: " + path, null);
			SqliteConnection.CreateFile(path);
		}
	}

	public class SqlCeConnection
	{
		internal SqliteConnection Inner;

		public SqlCeConnection(string connectionString)
		{
			Inner = new SqliteConnection("Data Source=" + SqlCeDialect.DataSource(connectionString) + ";Version=3");
		}

		public ConnectionState State
		{
			get { return Inner.State; }
		}

		public void Open()
		{
			Inner.Open();
		}

		public void Close()
		{
			Inner.Close();
		}

		public SqlCeCommand CreateCommand()
		{
			return new SqlCeCommand(this);
		}
	}

	public class SqlCeParameter
	{
		internal string Name;

		/// <summary>
		/// This stub drops the dbType argument, so a parameter carries no declared type. The real
		/// SqlCeParameter keeps it as its SqlDbType.
		/// </summary>
		public SqlCeParameter(string parameterName, SqlDbType dbType)
		{
			Name = parameterName;
		}

		public object Value { get; set; }
	}

	public class SqlCeParameterCollection
	{
		internal List<SqlCeParameter> Items = new List<SqlCeParameter>();

		public SqlCeParameter Add(SqlCeParameter parameter)
		{
			Items.Add(parameter);
			return parameter;
		}

		public SqlCeParameter AddWithValue(string parameterName, object value)
		{
			SqlCeParameter parameter = Add(new SqlCeParameter(parameterName, SqlDbType.Variant));
			parameter.Value = value;
			return parameter;
		}

		public SqlCeParameter this[string parameterName]
		{
			get { return Items.Find(p => p.Name == parameterName); }
		}
	}

	public class SqlCeCommand : IDisposable
	{
		private SqliteCommand inner;
		private SqlCeConnection connection;

		internal SqlCeCommand(SqlCeConnection connection)
		{
			this.connection = connection;
			Parameters = new SqlCeParameterCollection();
		}

		public string CommandText { get; set; }
		public SqlCeParameterCollection Parameters { get; private set; }

		private SqliteCommand Prepare()
		{
			if (inner != null)
				inner.Dispose();
			inner = new SqliteCommand(SqlCeDialect.Translate(CommandText), connection.Inner);
			foreach (SqlCeParameter p in Parameters.Items)
				inner.Parameters.Add(new SqliteParameter(p.Name, SqlCeDialect.ToSqlite(p.Value)));
			return inner;
		}

		public int ExecuteNonQuery()
		{
			try { return Prepare().ExecuteNonQuery(); }
			catch (SqliteException ex) { throw new SqlCeException(ex.Message, ex); }
		}

		public object ExecuteScalar()
		{
			try { return Prepare().ExecuteScalar(); }
			catch (SqliteException ex) { throw new SqlCeException(ex.Message, ex); }
		}

		public SqlCeDataReader ExecuteReader()
		{
			try { return new SqlCeDataReader(Prepare().ExecuteReader()); }
			catch (SqliteException ex) { throw new SqlCeException(ex.Message, ex); }
		}

		public void Dispose()
		{
			if (inner != null)
				inner.Dispose();
		}
	}

	public class SqlCeDataReader
	{
		private SqliteDataReader inner;

		internal SqlCeDataReader(SqliteDataReader inner)
		{
			this.inner = inner;
		}

		public bool Read()
		{
			return inner.Read();
		}

		public void Close()
		{
			inner.Close();
		}

		public int GetOrdinal(string name)
		{
			for (int i = 0; i < inner.FieldCount; i++)
				if (string.Equals(inner.GetName(i), name, StringComparison.OrdinalIgnoreCase))
					return i;
			throw new IndexOutOfRangeException(name);
		}

		public bool IsDBNull(int i)
		{
			return inner.IsDBNull(i);
		}

		public object GetValue(int i)
		{
			return inner.GetValue(i);
		}

		/// <summary>
		/// This stub converts whatever SQLite returns, such as an Int64 or text. The real reader
		/// throws InvalidCastException when the column is not of the requested type.
		/// </summary>
		public int GetInt32(int i)
		{
			return Convert.ToInt32(inner.GetValue(i), CultureInfo.InvariantCulture);
		}

		public double GetDouble(int i)
		{
			return Convert.ToDouble(inner.GetValue(i), CultureInfo.InvariantCulture);
		}

		public bool GetBoolean(int i)
		{
			return Convert.ToBoolean(inner.GetValue(i), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// This stub parses text columns back into a DateTime. The real reader reads a datetime
		/// column and throws for other types.
		/// </summary>
		public DateTime GetDateTime(int i)
		{
			object value = inner.GetValue(i);
			if (value is DateTime)
				return (DateTime)value;
			return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
		{
			return inner.GetBytes(i, fieldOffset, buffer, bufferOffset, length);
		}
	}
}
