using System;

namespace Zensania
{
	/// <summary>
	/// Tag of a route list row: the stop's dailyseq and its ndx, so a reorder can swap the two
	/// rows by ndx.
	/// </summary>
	public class stuff
	{
		public int dailySeq;
		public int ndx;

		public stuff(int dailySeq, int ndx)
		{
			this.dailySeq = dailySeq;
			this.ndx = ndx;
		}
	}
}
