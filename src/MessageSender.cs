using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
internal sealed class MessageSender
{
	private const int MessageMarker = 196503;

	private String host;

	private int port;

	private Queue queue;

	private Timer timer;

	private volatile Boolean stopped;
	public MessageSender()
	{
	}
	public String Host()
	{
		return this.host;
	}

	public int Port()
	{
		return this.port;
	}

	private Boolean ReadMarker(NetworkStream stream)
	{
		Byte[] buffer = new Byte[4];
		int received = 0;
		while (received != 4)
		{
			int read = stream.Read(buffer, received, buffer.Length - received);
			if (read <= 0)
			{
				break;
			}
			received += read;
		}
		if (received == 4 && BitConverter.ToInt32(buffer, 0) == MessageMarker)
		{
			return true;
		}
		return false;
	}

	private int ReadLength(NetworkStream stream)
	{
		Byte[] buffer = new Byte[4];
		int received = 0;
		while (received != 4)
		{
			int read = stream.Read(buffer, received, buffer.Length - received);
			if (read <= 0)
			{
				break;
			}
			received += read;
		}
		if (received == 4)
		{
			return BitConverter.ToInt32(buffer, 0);
		}
		return 0;
	}

	private Object ReadMessage(NetworkStream stream)
	{
		Object message = null;
		if (ReadMarker(stream))
		{
			int length = ReadLength(stream);
			if (length > 0)
			{
				Byte[] chunk = new Byte[Math.Min(length, 8192)];
				MemoryStream body = new MemoryStream();
				try
				{
					int received = 0;
					while (received != length)
					{
						int read = stream.Read(chunk, 0, Math.Min(chunk.Length, length - received));
						if (read <= 0)
						{
							break;
						}
						body.Write(chunk, 0, read);
						received += read;
					}
					if (received == length)
					{
						message = Encoding.UTF8.GetString(body.GetBuffer(), 0, (int)body.Length);
					}
				}
				finally
				{
					body.Close();
				}
			}
		}
		return message;
	}

	private void WriteMessage(NetworkStream stream, String text)
	{
		Byte[] body = Encoding.UTF8.GetBytes(text ?? String.Empty);
		Byte[] packet = new Byte[body.Length + 8];
		body.CopyTo(packet, 8);
		Byte[] marker = BitConverter.GetBytes(MessageMarker);
		marker.CopyTo(packet, 0);
		Byte[] length = BitConverter.GetBytes(body.Length);
		length.CopyTo(packet, 4);
		stream.Write(packet, 0, packet.Length);
	}

	private void SendPending(Object state)
	{
		try
		{
			while (queue.Count > 0)
			{
				TcpClient client = new TcpClient(host, port);
				try
				{
					client.NoDelay = true;
					client.LingerState = new LingerOption(true, 0);
					NetworkStream stream = client.GetStream();
					try
					{
						String message;
						lock (this.queue.SyncRoot)
						{
							message = queue.Peek() as String;
						}
						WriteMessage(stream, message);
						if (ReadMessage(stream) == null)
						{
							break;
						}
						lock (this.queue.SyncRoot)
						{
							queue.Dequeue();
						}
					}
					finally
					{
						stream.Close();
					}
				}
				finally
				{
					client.Close();
				}
			}
		}
		catch
		{
		}
		if (!stopped)
		{
			timer.Change(1000, Timeout.Infinite);
		}
	}

	public void Initialize(String host, int port)
	{
		this.host = host;
		this.port = port;
		this.queue = new Queue();
		this.timer = new Timer(new TimerCallback(this.SendPending), null, 1000, Timeout.Infinite);
	}

	public void Shutdown()
	{
		stopped = true;
		timer.Change(Timeout.Infinite, Timeout.Infinite);
	}

	public void EnqueueText(String text)
	{
		lock (queue.SyncRoot)
		{
			queue.Enqueue(text);
		}
	}

	public void EnqueuePricingRule(PricingRule item)
	{
		lock (queue.SyncRoot)
		{
			queue.Enqueue(item.Serialize());
		}
	}

	public void EnqueueValueEntry(ValueEntry item)
	{
		lock (queue.SyncRoot)
		{
			queue.Enqueue(item.Serialize());
		}
	}

	public void EnqueueModifierOption(ModifierOption item)
	{
		lock (queue.SyncRoot)
		{
			queue.Enqueue(item.Serialize());
		}
	}

	public void EnqueueAlertRequest(AlertRequest item)
	{
		lock (queue.SyncRoot)
		{
			queue.Enqueue(item.Serialize());
		}
	}

	public void EnqueueGridCell(GridCell item)
	{
		lock (queue.SyncRoot)
		{
			queue.Enqueue(item.Serialize());
		}
	}

	public void EnqueueSaleOrder(SaleOrder item)
	{
		lock (queue.SyncRoot)
		{
			queue.Enqueue(item.Serialize());
		}
	}

	public void EnqueueSale(Sale item)
	{
		lock (queue.SyncRoot)
		{
			queue.Enqueue(item.Serialize());
		}
	}

	public void EnqueueCartItem(CartItem item)
	{
		lock (queue.SyncRoot)
		{
			queue.Enqueue(item.Serialize());
		}
	}

	public void EnqueueOrderLine(OrderLine item)
	{
		lock (queue.SyncRoot)
		{
			queue.Enqueue(item.Serialize());
		}
	}
}
