using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace NorleRio
{
	/// <summary>
	/// Reads stored signature bytes back into strokes. Each stroke is a point count byte followed
	/// by that many x,y byte pairs; a count of 0 (the zero padding) or the end of the buffer ends
	/// the signature.
	/// </summary>
	public class SignatureData
	{
		private ArrayList lines = new ArrayList();

		public SignatureData(byte[] bits)
		{
			int pos = 0;
			while (pos < bits.Length && bits[pos] != 0)
			{
				int count = bits[pos++];
				// A stroke cut short by the end of the buffer keeps only its whole points.
				count = Math.Min(count, (bits.Length - pos) / 2);
				Point[] stroke = new Point[count];
				for (int i = 0; i < count; i++)
				{
					stroke[i] = new Point(bits[pos], bits[pos + 1]);
					pos += 2;
				}
				if (count > 0)
					lines.Add(stroke);
			}
		}

		/// <summary>
		/// The strokes, each a Point[].
		/// </summary>
		public ArrayList Lines
		{
			get { return lines; }
		}

		/// <summary>
		/// The strokes as plain text: points "x,y" separated by spaces, strokes separated by ";".
		/// Two strokes give for example "10,20 11,22;40,20 41,21".
		/// </summary>
		public static string GetUPSFormat(ArrayList lines)
		{
			StringBuilder sb = new StringBuilder();
			foreach (Point[] stroke in lines)
			{
				if (sb.Length > 0)
					sb.Append(';');
				for (int i = 0; i < stroke.Length; i++)
				{
					if (i > 0)
						sb.Append(' ');
					sb.Append(stroke[i].X).Append(',').Append(stroke[i].Y);
				}
			}
			return sb.ToString();
		}
	}
}
