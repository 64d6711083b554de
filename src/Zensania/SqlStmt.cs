using System;
using System.Data.SqlServerCe;

namespace Zensania
{
	/// <summary>
	/// One statement on the shared connection Global.connDb. Execute opens a reader that Read
	/// walks; ExecuteNonQuery and ExecuteScalar run on a command of their own and leave that
	/// reader where it is. Values after the SQL text are bound to @p0, @p1, ...
	/// </summary>
	public class SqlStmt
	{
		private SqlCeCommand cmd;
		private SqlCeDataReader reader;
		// true while the reader is on a row; the fetches give "" and 0 otherwise
		private bool onRow;

		public SqlStmt()
		{
		}

		private static SqlCeCommand MakeCommand( string sql, object[] args )
		{
			SqlCeCommand c = Global.connDb.CreateCommand();
			c.CommandText = sql;
			for( int i = 0; i < args.Length; i++ )
			{
				c.Parameters.AddWithValue( "@p" + i, args[i] == null ? DBNull.Value : args[i] );
			}
			return c;
		}

		public void Execute( string sql, params object[] args )
		{
			Close();
			cmd = MakeCommand( sql, args );
			reader = cmd.ExecuteReader();
		}

		public bool Read()
		{
			onRow = reader != null && reader.Read();
			return onRow;
		}

		public void Close()
		{
			onRow = false;
			if( reader != null )
			{
				reader.Close();
				reader = null;
			}
			if( cmd != null )
			{
				cmd.Dispose();
				cmd = null;
			}
		}

		/// <summary>
		/// Rows affected.
		/// </summary>
		public int ExecuteNonQuery( string sql, params object[] args )
		{
			SqlCeCommand c = MakeCommand( sql, args );
			try
			{
				return c.ExecuteNonQuery();
			}
			finally
			{
				c.Dispose();
			}
		}

		/// <summary>
		/// The first column of the first row as an int, 0 for NULL or no row.
		/// </summary>
		public int ExecuteScalar( string sql, params object[] args )
		{
			SqlCeCommand c = MakeCommand( sql, args );
			try
			{
				object o = c.ExecuteScalar();
				if( o == null || o is DBNull )
					return 0;
				return Convert.ToInt32( o );
			}
			finally
			{
				c.Dispose();
			}
		}

		/// <summary>
		/// Column index by name, any case; -1 with no current row or a NULL value.
		/// </summary>
		private int Column( string col )
		{
			if( ! onRow )
				return -1;
			int i = reader.GetOrdinal( col );
			if( reader.IsDBNull( i ) )
				return -1;
			return i;
		}

		public bool IsDBNull( string col )
		{
			return Column( col ) < 0;
		}

		/// <summary>
		/// Text as stored; nchar columns come back padded on the device.
		/// </summary>
		public string fetchFull( string col )
		{
			int i = Column( col );
			return i < 0 ? "" : Convert.ToString( reader.GetValue( i ) );
		}

		public string fetch( string col )
		{
			return fetchFull( col ).Trim();
		}

		public int fetchInt( string col )
		{
			int i = Column( col );
			return i < 0 ? 0 : reader.GetInt32( i );
		}

		public double fetchDouble( string col )
		{
			int i = Column( col );
			return i < 0 ? 0.0 : reader.GetDouble( i );
		}

		public bool fetchBool( string col )
		{
			int i = Column( col );
			return i < 0 ? false : reader.GetBoolean( i );
		}

		public DateTime fetchDateTime( string col )
		{
			int i = Column( col );
			return i < 0 ? DateTime.MinValue : reader.GetDateTime( i );
		}

		/// <summary>
		/// Copies up to length bytes into buffer at offset and returns how many were read.
		/// </summary>
		public long fetchBinary( string col, byte[] buffer, int offset, int length )
		{
			int i = Column( col );
			return i < 0 ? 0 : reader.GetBytes( i, 0, buffer, offset, length );
		}
	}
}
