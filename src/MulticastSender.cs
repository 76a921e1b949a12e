using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using FenveVik.Multicasting;

internal sealed class MulticastSender
{
	private string localAddress;
	private string groupAddress;
	private int groupPort;
	private Socket socket;
	private MulticastMessage message;
	private Timer timer;

	public MulticastSender(string groupAddress, int groupPort)
	{
		this.groupAddress = groupAddress;
		this.groupPort = groupPort;
	}

	public string GetLocalAddress()
	{
		return this.localAddress;
	}

	public bool Start(int port, string venueName, string serialNumber, string id)
	{
		try
		{
			this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			IPAddress group = IPAddress.Parse(this.groupAddress);
			IPEndPoint endPoint = new IPEndPoint(group, this.groupPort);
			// Connecting to the group endpoint fixes the destination for Send. It also makes
			// LocalEndPoint report the local interface address.
			this.socket.Connect(endPoint);
			this.socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(group, IPAddress.Any));
			this.socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 2);
			this.socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Debug, 1);

			IPEndPoint local = this.socket.LocalEndPoint as IPEndPoint;
			this.localAddress = local.Address.ToString();

			this.message = new MulticastMessage();
			this.message.IpAddress = local.Address.ToString();
			this.message.IpPort = port;
			this.message.VenueName = venueName;
			this.message.SerialNumber = serialNumber;
			this.message.Id = id;
			this.message.Age = 0m;
			this.message.Active = true;

			// The first announcement goes out after 3 seconds, then one every 3 seconds.
			this.timer = new Timer(new TimerCallback(OnTimer), null, 3000, 3000);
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
			this.timer.Change(Timeout.Infinite, Timeout.Infinite);
		}
		catch
		{
		}
	}

	private void OnTimer(object state)
	{
		try
		{
			// Age counts announcements: after the third send it is 3. This lets listeners prefer
			// the longest-running till.
			this.message.Age++;
			this.message.Active = true;

			byte[] data;
			using (MemoryStream stream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				// Field order and types must match the listener's reads exactly. Null strings are
				// written as empty so the write never throws.
				writer.Write(this.message.IpAddress ?? string.Empty);
				writer.Write(this.message.IpPort);
				writer.Write(this.message.VenueName ?? string.Empty);
				writer.Write(this.message.SerialNumber ?? string.Empty);
				writer.Write(this.message.Id ?? string.Empty);
				writer.Write(this.message.Age);
				writer.Write(this.message.Active);
				writer.Flush();
				data = stream.ToArray();
			}
			this.socket.Send(data, data.Length, SocketFlags.None);
		}
		catch
		{
		}
	}
}
