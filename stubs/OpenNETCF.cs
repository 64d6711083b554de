// Stand-in for OpenNETCF.Net's connection manager (the handheld's cellular connection manager).
// The destinations are this machine's network interfaces; Connect marks the manager connected and
// RequestDisconnect disconnected. No link is actually dialled.
namespace OpenNETCF.Net
{
	using System;
	using System.Net.NetworkInformation;

	public enum ConnectionStatus { Connected, Disconnected }

	public enum ConnectionMode { Synchronous }

	public class DestinationInfo
	{
		public DestinationInfo(Guid guid, string description)
		{
			Guid = guid;
			Description = description;
		}

		public Guid Guid { get; private set; }
		public string Description { get; private set; }
	}

	public class ConnectionManager
	{
		public ConnectionManager()
		{
			Status = ConnectionStatus.Disconnected;
		}

		public ConnectionStatus Status { get; private set; }

		public DestinationInfoCollection EnumDestinations()
		{
			DestinationInfoCollection destinations = new DestinationInfoCollection();
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
			{
				Guid guid;
				if (!Guid.TryParse(nic.Id, out guid))
					guid = Guid.NewGuid();
				destinations.Add(new DestinationInfo(guid, nic.Name));
			}
			return destinations;
		}

		public void Connect(Guid destination, bool exclusive, ConnectionMode mode)
		{
			Status = ConnectionStatus.Connected;
		}

		public void RequestDisconnect()
		{
			Status = ConnectionStatus.Disconnected;
		}
	}
}
