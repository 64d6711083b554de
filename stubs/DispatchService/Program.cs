// Stand-in for the dispatch service (GrandCentral.asmx), the server the handhelds upload to and
// download from. It answers the eight SOAP calls the handheld makes (document/literal, built from the
// handheld's own WebReference types) on http://localhost:<port>/ and keeps what it is sent in memory
// for its run. Start: mono DispatchService.exe [--port 8080]
namespace DispatchService
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using System.Text;
	using System.Threading;
	using System.Xml;
	using System.Xml.Serialization;
	using Zensania.WebReference;

	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8080;
			for (int i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
			}

			DispatchServer server = new DispatchServer();
			server.Start(port);
			Console.WriteLine("Dispatch service stand-in on http://localhost:" + port + "/GrandCentral.asmx (Ctrl+C ends)");
			Thread.Sleep(Timeout.Infinite);
		}
	}

	/// <summary>
	/// The service itself: one request at a time, on a background thread.
	/// </summary>
	public class DispatchServer
	{
		const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
		const string MsgNs = "http://wwwapps.carrier.example/tpd/tpd.xsd";

		class HeldStop
		{
			public string Location;
			public string Loop;
			public bool Final;
			public bool Pickup;
			public XmlStop Stop;
		}

		HttpListener listener;
		Thread thread;
		Dictionary<string, XmlSerializer> serializers = new Dictionary<string, XmlSerializer>();
		List<XmlBuildingScan> scans = new List<XmlBuildingScan>();
		// Stops by stop id, in the order they were first kept.
		Dictionary<long, HeldStop> stops = new Dictionary<long, HeldStop>();
		long nextStopId = 1000;

		public void Start(int port)
		{
			listener = new HttpListener();
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();
			thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			listener.Close();
			thread.Join(5000);
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch
				{
					return;
				}

				try
				{
					Answer(ctx);
				}
				catch (Exception e)
				{
					Console.WriteLine("Dispatch: " + e.Message);
				}
			}
		}

		XmlSerializer Serializer(Type type, string element)
		{
			XmlSerializer s;
			if (!serializers.TryGetValue(element, out s))
			{
				s = new XmlSerializer(type, new XmlRootAttribute(element) { Namespace = MsgNs });
				serializers[element] = s;
			}
			return s;
		}

		object Read(XmlElement body, Type type)
		{
			return Serializer(type, body.LocalName).Deserialize(new XmlNodeReader(body));
		}

		void Answer(HttpListenerContext ctx)
		{
			string call = "";
			object response;
			int status = 200;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(ctx.Request.InputStream);
				XmlElement body = null;
				foreach (XmlNode n in doc.GetElementsByTagName("Body", SoapNs)[0].ChildNodes)
				{
					if (n is XmlElement)
					{
						body = (XmlElement)n;
						break;
					}
				}
				call = body.LocalName.Replace("Request", "");
				response = Dispatch(call, body);
				if (response == null)
					throw new InvalidOperationException("Unknown call " + body.LocalName);
			}
			catch (Exception e)
			{
				response = e.Message;
				status = 500;
			}

			MemoryStream ms = new MemoryStream();
			XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false) });
			w.WriteStartDocument();
			w.WriteStartElement("soap", "Envelope", SoapNs);
			w.WriteStartElement("soap", "Body", SoapNs);
			if (status == 200)
			{
				Serializer(response.GetType(), call + "Response").Serialize(w, response);
			}
			else
			{
				Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + call + " fault: " + response);
				w.WriteStartElement("soap", "Fault", SoapNs);
				w.WriteElementString("faultcode", "soap:Server");
				w.WriteElementString("faultstring", (string)response);
				w.WriteEndElement();
			}
			w.WriteEndDocument();
			w.Flush();

			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/xml; charset=utf-8";
			ctx.Response.ContentLength64 = ms.Length;
			ctx.Response.OutputStream.Write(ms.GetBuffer(), 0, (int)ms.Length);
			ctx.Response.OutputStream.Close();
		}

		object Dispatch(string call, XmlElement body)
		{
			switch (call)
			{
				case "TimeSync":
				{
					TimeSyncRequest req = (TimeSyncRequest)Read(body, typeof(TimeSyncRequest));
					TimeSyncResponse resp = new TimeSyncResponse();
					if (Check(call, req, resp))
					{
						resp.utcTime = DateTime.UtcNow;
						resp.localTime = resp.utcTime.ToLocalTime();
						resp.timeZoneName = TimeZoneInfo.Local.Id;
						Log(call, req, resp.localTime.ToString("yyyy-MM-dd HH:mm:ss"));
					}
					return resp;
				}
				case "BuildingScan":
				{
					BuildingScanRequest req = (BuildingScanRequest)Read(body, typeof(BuildingScanRequest));
					BuildingScanResponse resp = new BuildingScanResponse();
					if (Check(call, req, resp) && req.scans != null)
					{
						foreach (XmlBuildingScan scan in req.scans)
						{
							if (scan == null)
								continue;
							resp.scansReceived++;
							// A scan without a tracking number is rejected and not kept.
							if (string.IsNullOrEmpty(scan.trackingNumber))
							{
								resp.scansRejected++;
							}
							else
							{
								resp.scansAccepted++;
								scans.Add(scan);
							}
						}
					}
					if (resp.success)
						Log(call, req, resp.scansReceived + " received, " + resp.scansAccepted + " accepted, " + resp.scansRejected + " rejected");
					return resp;
				}
				case "FinalPickup":
				{
					FinalPickupRequest req = (FinalPickupRequest)Read(body, typeof(FinalPickupRequest));
					return KeepStop(call, req, req.stop, true, true, req.stop == null ? null : req.stop.packages, new FinalPickupResponse());
				}
				case "PlannedPickup":
				{
					PlannedPickupRequest req = (PlannedPickupRequest)Read(body, typeof(PlannedPickupRequest));
					return KeepStop(call, req, req.stop, false, true, req.stop == null ? null : req.stop.packages, new PlannedPickupResponse());
				}
				case "FinalDelivery":
				{
					FinalDeliveryRequest req = (FinalDeliveryRequest)Read(body, typeof(FinalDeliveryRequest));
					return KeepStop(call, req, req.stop, true, false, req.stop == null ? null : req.stop.packages, new FinalDeliveryResponse());
				}
				case "PlannedDelivery":
				{
					PlannedDeliveryRequest req = (PlannedDeliveryRequest)Read(body, typeof(PlannedDeliveryRequest));
					return KeepStop(call, req, req.stop, false, false, req.stop == null ? null : req.stop.packages, new PlannedDeliveryResponse());
				}
				case "PlannedStopsByLoop":
				{
					PlannedStopsByLoopRequest req = (PlannedStopsByLoopRequest)Read(body, typeof(PlannedStopsByLoopRequest));
					PlannedStopsByLoopResponse resp = new PlannedStopsByLoopResponse();
					if (Check(call, req, resp))
					{
						List<XmlPlannedDeliveryStop> deliveries = new List<XmlPlannedDeliveryStop>();
						List<XmlPlannedPickupStop> pickups = new List<XmlPlannedPickupStop>();
						// A planned stop replaced by a final one is no longer held as planned.
						foreach (HeldStop held in stops.Values)
						{
							if (held.Final || !SameLoop(held, req))
								continue;
							if (held.Pickup)
								pickups.Add((XmlPlannedPickupStop)held.Stop);
							else
								deliveries.Add((XmlPlannedDeliveryStop)held.Stop);
						}
						resp.deliveries = deliveries.ToArray();
						resp.pickups = pickups.ToArray();
						Log(call, req, deliveries.Count + " deliveries, " + pickups.Count + " pickups");
					}
					return resp;
				}
				case "CustomersByLoop":
				{
					CustomersByLoopRequest req = (CustomersByLoopRequest)Read(body, typeof(CustomersByLoopRequest));
					CustomersByLoopResponse resp = new CustomersByLoopResponse();
					if (Check(call, req, resp))
					{
						// One address per customer name, the latest stop's address winning.
						List<string> names = new List<string>();
						Dictionary<string, XmlAddress> byName = new Dictionary<string, XmlAddress>();
						foreach (HeldStop held in stops.Values)
						{
							if (!SameLoop(held, req) || held.Stop.address == null || string.IsNullOrEmpty(held.Stop.address.customerName))
								continue;
							string name = held.Stop.address.customerName;
							if (!byName.ContainsKey(name))
								names.Add(name);
							byName[name] = held.Stop.address;
						}
						List<XmlAddress> customers = new List<XmlAddress>();
						foreach (string name in names)
							customers.Add(byName[name]);
						resp.customers = customers.ToArray();
						Log(call, req, customers.Count + " customers");
					}
					return resp;
				}
			}
			return null;
		}

		/// <summary>
		/// Fails the response with a message when the request has no location or loop.
		/// </summary>
		bool Check(string call, XmlRequest req, XmlResponse resp)
		{
			resp.success = !string.IsNullOrEmpty(req.location) && !string.IsNullOrEmpty(req.loop);
			if (!resp.success)
			{
				resp.msgText = "Location and loop are required";
				Log(call, req, "failed: " + resp.msgText);
			}
			return resp.success;
		}

		static bool SameLoop(HeldStop held, XmlRequest req)
		{
			return held.Location == req.location && held.Loop == req.loop;
		}

		/// <summary>
		/// Keeps the stop under its location and loop, giving it a stop id when it has none. A stop
		/// carrying a held stop's id replaces it.
		/// </summary>
		XmlStopResponse KeepStop(string call, XmlRequest req, XmlStop stop, bool final, bool pickup, XmlPackage[] packages, XmlStopResponse resp)
		{
			if (!Check(call, req, resp))
				return resp;

			if (!stop.stopIdSpecified || stop.stopId == 0)
			{
				stop.stopId = nextStopId++;
				stop.stopIdSpecified = true;
			}
			else if (stop.stopId >= nextStopId)
			{
				nextStopId = stop.stopId + 1;
			}

			HeldStop held = new HeldStop();
			held.Location = req.location;
			held.Loop = req.loop;
			held.Final = final;
			held.Pickup = pickup;
			held.Stop = stop;
			stops[stop.stopId] = held;

			if (packages != null)
			{
				foreach (XmlPackage pkg in packages)
				{
					if (pkg == null)
						continue;
					resp.pkgsReceived++;
					if (string.IsNullOrEmpty(pkg.trackingNumber))
						resp.pkgsRejected++;
					else
						resp.pkgsAccepted++;
				}
			}
			resp.stopId = stop.stopId;
			Log(call, req, "stop " + stop.stopId + ", " + resp.pkgsReceived + " packages");
			return resp;
		}

		static void Log(string call, XmlRequest req, string text)
		{
			Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + call + " " + req.location + "/" + req.loop + ": " + text);
		}
	}
}
