using System;
using System.IO;
using System.Data.SqlServerCe;

namespace Zensania
{
	/// <summary>
	/// Creates the database and its tables and keeps the shared connection Global.connDb open.
	/// </summary>
	public static class DbFunc
	{
		/// <summary>
		/// Creates the database file (and its folder) when it is missing, then opens Global.connDb
		/// on it.
		/// </summary>
		public static void CreateDatabase( string path, string password )
		{
			string connStr = "Data Source=" + path + ";Password=" + password;
			if( ! File.Exists( path ) )
			{
				Directory.CreateDirectory( Path.GetDirectoryName( path ) );
				new SqlCeEngine( connStr ).CreateDatabase();
			}
			if( Global.connDb != null )
				Global.connDb.Close();
			Global.connDb = new SqlCeConnection( connStr );
			Global.connDb.Open();
		}

		/// <summary>
		/// Opens Global.connDb again when it has been closed.
		/// </summary>
		public static void CreateConnection()
		{
			if( Global.connDb.State != System.Data.ConnectionState.Open )
				Global.connDb.Open();
		}

		/// <summary>
		/// Runs createSql only when the table does not exist yet, so its rows are kept.
		/// </summary>
		public static void CreateTable( string name, string createSql )
		{
			SqlStmt stmt = new SqlStmt();
			try
			{
				stmt.ExecuteScalar( "SELECT count(*) FROM " + name );
				return;
			}
			catch( SqlCeException )
			{
			}
			stmt.ExecuteNonQuery( createSql );
		}

		/// <summary>
		/// Runs the statements of a queued .sql file, separated by ';', in order. False when one
		/// fails; the ones after it are not run.
		/// </summary>
		public static bool ProcessSQL( string fileName )
		{
			StreamReader sr = new StreamReader( fileName );
			string text = sr.ReadToEnd();
			sr.Close();
			SqlStmt stmt = new SqlStmt();
			foreach( string s in text.Split( ';' ) )
			{
				if( s.Trim().Length == 0 )
					continue;
				try
				{
					stmt.ExecuteNonQuery( s.Trim() );
				}
				catch( SqlCeException )
				{
					return false;
				}
			}
			return true;
		}
	}
}
