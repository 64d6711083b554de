// Stand-in for Symbol.Barcode and Symbol.Results, the handheld's barcode scanner (a device).
// There is no scanner here, so no read ever completes: ReadNotify is never raised and a pending read
// stays pending until flushed. Tracking numbers come in through each screen's KEY button instead.
namespace Symbol
{
	public enum Results { SUCCESS, CANCELED }
}

namespace Symbol.Barcode
{
	using System;
	using Symbol;

	public enum ReaderDataTypes { Text }

	public enum ReaderDataLengths { MaximumLabel = 7905 }

	public class ReaderData : IDisposable
	{
		public ReaderData(ReaderDataTypes type, ReaderDataLengths length)
		{
			Result = Results.CANCELED;
			Text = "";
		}

		public Results Result { get; internal set; }
		public string Text { get; internal set; }
		public bool IsPending { get; internal set; }

		public void Dispose()
		{
		}
	}

	public class Feedback
	{
		public int BeepTime { get; set; }
		public string WaveFile { get; set; }
	}

	public class FeedbackParameters
	{
		public Feedback Success = new Feedback();
	}

	public class ReaderParameters
	{
		public FeedbackParameters Feedback = new FeedbackParameters();
	}

	public class ReaderActions
	{
		private ReaderData pending;

		public void Enable()
		{
		}

		public void Disable()
		{
			Flush();
		}

		public void Read(ReaderData data)
		{
			pending = data;
			data.IsPending = true;
		}

		public void Flush()
		{
			if (pending != null)
				pending.IsPending = false;
			pending = null;
		}
	}

	public class Reader : IDisposable
	{
		public ReaderActions Actions = new ReaderActions();
		public ReaderParameters Parameters = new ReaderParameters();

		public event EventHandler ReadNotify;

		public ReaderData GetNextReaderData()
		{
			return new ReaderData(ReaderDataTypes.Text, ReaderDataLengths.MaximumLabel);
		}

		public void Dispose()
		{
			Actions.Disable();
		}
	}
}
