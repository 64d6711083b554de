/*
 * Reads a delimited text file one line at a time. Open sets the delimiter and opens a read stream.
 * Each ReadWords call then returns the next line split into fields, and closes both streams once
 * no line is left. FileSize and FilePosition report the stream's length and byte offset.
 */
using System;
using System.IO;

namespace NorleRio
{
	internal class Delim
	{
		private FileStream fs;
		private StreamReader sr;
		private string delimiter = "\t";
		public Delim()
		{
		}

		/// <summary>
		/// Returns false instead of throwing when the file cannot be opened, so callers must check
		/// the result before calling ReadWords.
		/// </summary>
		public bool Open(string fileName, string del)
		{
			bool fOpen = true;
			this.delimiter = del;

			try
			{
				this.fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				this.sr = new StreamReader(fs);
			} 
			catch  
			{
				fOpen = false;
			} 

			return fOpen;
		}

		public long FileSize
		{
			get
			{
				return this.fs.Length;
			}
		}

		public long FilePosition
		{
			get
			{
				// The StreamReader reads ahead in blocks, so this offset can be ahead of the end
				// of the last line returned.
				return this.fs.Position;
			}
		}

		public bool ReadWords(out string[] words)
		{
			bool fOpen = false;

			string line;

			try
			{
				line = this.sr.ReadLine();
			} 
			catch  
			{
				line = null;
			} 

			if (line != null)
			{
				fOpen = true;
                // Each character of the delimiter string is a separate separator. Only double
                // quotes at the ends of each field are stripped, so "a"<TAB>"b" gives a and b.
                words = line.Split(delimiter.ToCharArray());

				for (int i = 0; i < words.Length; i++)
					words[i] = words[i].Trim(new char[]{'\"'});
			} 
			else
			{
				words = null;
				this.sr.Close();
				this.fs.Close();
			} 

			return fOpen;
		}
	}



}
