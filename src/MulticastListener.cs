using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using FenveVik.Multicasting;

/// <summary>
/// Keeps the latest announcement per serial number from other tills. Datagrams are read on a
/// one-shot timer that rearms itself after each receive.
/// </summary>
internal sealed class MulticastListener
{
	private string localAddress;
	private int localPort;
	private string groupAddress;
	private int groupPort;
	private SortedList<string, MulticastMessage> messages;
	private Socket socket;
	private Timer timer;

	public MulticastListener(string localAddress, int localPort, string groupAddress, int groupPort)
	{
		this.localAddress = localAddress;
		this.localPort = localPort;
		this.groupAddress = groupAddress;
		this.groupPort = groupPort;
		this.messages = new SortedList<string, MulticastMessage>();
	}

	public string GetAddress()
	{
		return this.localAddress;
	}

	public int GetPort()
	{
		return this.localPort;
	}

	public bool Start()
	{
		try
		{
			this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			IPAddress group = IPAddress.Parse(this.groupAddress);
			IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, this.groupPort);
			// ReuseAddress must be set before Bind so several processes on one machine can share
			// the group port.
			this.socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
			this.socket.Bind(endPoint);
			this.socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(group, IPAddress.Any));
			this.socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 2);
			this.socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Debug, 1);
			// A one-shot timer. OnReceive rearms it with zero delay, so receives run one after
			// another on a pool thread and never overlap.
			this.timer = new Timer(new TimerCallback(OnReceive), null, 1000, Timeout.Infinite);
			return true;
		}
		catch
		{
			return false;
		}
	}

	public void Stop()
	{
		try
		{
			this.socket.Close();
			this.messages.Clear();
			this.timer.Change(Timeout.Infinite, Timeout.Infinite);
		}
		catch
		{
		}
	}

	public bool ContainsMessage(string serialNumber)
	{
		bool found = false;
		try
		{
			lock (this.messages)
			{
				if (this.messages.Count > 0)
					found = this.messages.ContainsKey(serialNumber);
			}
		}
		catch
		{
		}
		return found;
	}

	public List<MulticastMessage> GetMessages()
	{
		lock (this.messages)
		{
			return new List<MulticastMessage>(this.messages.Values);
		}
	}

	public MulticastMessage GetLatestMessage()
	{
		MulticastMessage latest = null;
		lock (this.messages)
		{
			foreach (MulticastMessage message in this.messages.Values)
			{
				// The greatest Age wins. On ties, the first in serial-number order is kept.
				if (latest == null || latest.Age < message.Age)
					latest = message;
			}
		}
		return latest;
	}

	public bool IsEmpty()
	{
		lock (this.messages)
		{
			return this.messages.Count == 0;
		}
	}

	/// <summary>
	/// Two-pass ageing. A message seen since the last purge is only marked inactive, and one still
	/// inactive at the next purge is removed. Fresh datagrams arrive marked active again.
	/// </summary>
	public void PurgeMessages()
	{
		List<MulticastMessage> stale = new List<MulticastMessage>();
		lock (this.messages)
		{
			foreach (MulticastMessage message in this.messages.Values)
			{
				if (message.Active)
					message.Active = false;
				else
					stale.Add(message);
			}
			foreach (MulticastMessage message in stale)
				this.messages.Remove(message.SerialNumber);
		}
	}

	public MulticastMessage FindMessage(string address, int port)
	{
		MulticastMessage found = null;
		lock (this.messages)
		{
			foreach (MulticastMessage message in this.messages.Values)
			{
				if (message.IpAddress.Equals(address) && message.IpPort == port)
				{
					found = message;
					break;
				}
			}
		}
		return found;
	}

	private void OnReceive(object state)
	{
		try
		{
			byte[] buffer = new byte[1024];
			// Receive blocks until a datagram arrives. Any read or parse error is swallowed by the
			// catch, and the timer is rearmed regardless.
			this.socket.Receive(buffer);

			MulticastMessage message = new MulticastMessage();
			using (MemoryStream stream = new MemoryStream(buffer))
			using (BinaryReader reader = new BinaryReader(stream))
			{
				message.IpAddress = reader.ReadString();
				message.IpPort = reader.ReadInt32();
				message.VenueName = reader.ReadString();
				message.SerialNumber = reader.ReadString();
				message.Id = reader.ReadString();
				message.Age = reader.ReadDecimal();
				message.Active = reader.ReadBoolean();
			}

			// The till's own announcements, matched by address and port, are dropped.
			if (!(message.IpAddress.Equals(this.localAddress) && message.IpPort == this.localPort))
			{
				string key = message.SerialNumber;
				lock (this.messages)
				{
					// Replacing by key keeps one entry per serial number, and the newest one wins.
					if (this.messages.ContainsKey(key))
						this.messages.Remove(key);
					this.messages.Add(key, message);
				}
			}
		}
		catch (ObjectDisposedException)
		{
			// Stop closed the socket: the loop ends here instead of rearming at once for ever.
			return;
		}
		catch
		{
		}
		this.timer.Change(0, Timeout.Infinite);
	}
}
