using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
internal sealed class MessageServer
{
	private const int MessageMarker = 196503;

	private const int MaxLength = 1048576;

	private List<PricingRule> sessions;

	private List<String> sessionTexts;

	private List<ValueEntry> channels;

	private List<String> channelTexts;

	private List<ModifierOption> tasks;

	private List<String> taskTexts;

	private List<AlertRequest> alerts;

	private List<String> alertTexts;

	private List<GridCell> events;

	private List<String> eventTexts;

	private List<SaleOrder> notices;

	private List<String> noticeTexts;

	private List<Sale> reports;

	private List<String> reportTexts;

	private List<CartItem> orders;

	private List<String> orderTexts;

	private List<OrderLine> signals;

	private List<String> signalTexts;

	private TcpListener listener;

	private Timer timer;

	private volatile Boolean stopped;
	public MessageServer()
	{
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
			if (length > 0 && length <= MaxLength)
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

	private void AcceptConnection(Object state)
	{
		try
		{
			TcpClient client = listener.AcceptTcpClient();
			try
			{
				client.NoDelay = true;
				client.LingerState = new LingerOption(true, 0);
				client.ReceiveTimeout = 5000;
				NetworkStream stream = client.GetStream();
				try
				{
					String message = ReadMessage(stream) as String;
					if (message.StartsWith(StringTable.GetString(-445545766)))
					{
						PricingRule session = new PricingRule();
						session.Deserialize(message);
						lock (sessions)
						{
							sessions.Add(session);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545758)))
					{
						lock (sessionTexts)
						{
							sessionTexts.Add(message);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545853)))
					{
						ValueEntry channel = new ValueEntry();
						channel.Deserialize(message);
						lock (channels)
						{
							channels.Add(channel);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545834)))
					{
						lock (channelTexts)
						{
							channelTexts.Add(message);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545806)))
					{
						ModifierOption task = new ModifierOption();
						task.Deserialize(message);
						lock (tasks)
						{
							tasks.Add(task);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545895)))
					{
						lock (taskTexts)
						{
							taskTexts.Add(message);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545883)))
					{
						AlertRequest alert = new AlertRequest();
						alert.Deserialize(message);
						lock (alerts)
						{
							alerts.Add(alert);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545868)))
					{
						lock (alertTexts)
						{
							alertTexts.Add(message);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545956)))
					{
						GridCell item = new GridCell();
						item.Deserialize(message);
						lock (events)
						{
							events.Add(item);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545951)))
					{
						lock (eventTexts)
						{
							eventTexts.Add(message);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545013)))
					{
						SaleOrder notice = new SaleOrder();
						notice.Deserialize(message);
						lock (notices)
						{
							notices.Add(notice);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445544995)))
					{
						lock (noticeTexts)
						{
							noticeTexts.Add(message);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445544988)))
					{
						Sale report = new Sale();
						report.Deserialize(message);
						lock (reports)
						{
							reports.Add(report);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545073)))
					{
						lock (reportTexts)
						{
							reportTexts.Add(message);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545041)))
					{
						CartItem order = new CartItem();
						order.Deserialize(message);
						lock (orders)
						{
							orders.Add(order);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545033)))
					{
						lock (orderTexts)
						{
							orderTexts.Add(message);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545132)))
					{
						OrderLine signal = new OrderLine();
						signal.Deserialize(message);
						lock (signals)
						{
							signals.Add(signal);
						}
					}
					else if (message.StartsWith(StringTable.GetString(-445545099)))
					{
						lock (signalTexts)
						{
							signalTexts.Add(message);
						}
					}
					WriteMessage(stream, StringTable.GetString(-445522292));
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
		catch
		{
		}
		if (!stopped)
		{
			timer.Change(0, Timeout.Infinite);
		}
	}

	public void Start(int port)
	{
		sessions = new List<PricingRule>();
		sessionTexts = new List<String>();
		channels = new List<ValueEntry>();
		channelTexts = new List<String>();
		tasks = new List<ModifierOption>();
		taskTexts = new List<String>();
		alerts = new List<AlertRequest>();
		alertTexts = new List<String>();
		events = new List<GridCell>();
		eventTexts = new List<String>();
		notices = new List<SaleOrder>();
		noticeTexts = new List<String>();
		reports = new List<Sale>();
		reportTexts = new List<String>();
		orders = new List<CartItem>();
		orderTexts = new List<String>();
		signals = new List<OrderLine>();
		signalTexts = new List<String>();
		stopped = false;
		listener = new TcpListener(IPAddress.Any, port);
		listener.Start();
		timer = new Timer(new TimerCallback(AcceptConnection), null, 1000, Timeout.Infinite);
	}

	public void Stop()
	{
		stopped = true;
		timer.Change(Timeout.Infinite, Timeout.Infinite);
		listener.Stop();
	}

	public PricingRule DequeuePricingRule()
	{
		lock (sessions)
		{
			if (sessions.Count > 0)
			{
				PricingRule first = sessions[0];
				sessions.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public String DequeuePricingRuleText()
	{
		lock (sessionTexts)
		{
			if (sessionTexts.Count > 0)
			{
				String first = sessionTexts[0];
				sessionTexts.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public ValueEntry DequeueValueEntry()
	{
		lock (channels)
		{
			if (channels.Count > 0)
			{
				ValueEntry first = channels[0];
				channels.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public String DequeueValueEntryText()
	{
		lock (channelTexts)
		{
			if (channelTexts.Count > 0)
			{
				String first = channelTexts[0];
				channelTexts.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public ModifierOption DequeueModifierOption()
	{
		lock (tasks)
		{
			if (tasks.Count > 0)
			{
				ModifierOption first = tasks[0];
				tasks.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public String DequeueModifierOptionText()
	{
		lock (taskTexts)
		{
			if (taskTexts.Count > 0)
			{
				String first = taskTexts[0];
				taskTexts.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public AlertRequest DequeueAlertRequest()
	{
		lock (alerts)
		{
			if (alerts.Count > 0)
			{
				AlertRequest first = alerts[0];
				alerts.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public String DequeueAlertRequestText()
	{
		lock (alertTexts)
		{
			if (alertTexts.Count > 0)
			{
				String first = alertTexts[0];
				alertTexts.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public GridCell DequeueGridCell()
	{
		lock (events)
		{
			if (events.Count > 0)
			{
				GridCell first = events[0];
				events.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public String DequeueGridCellText()
	{
		lock (eventTexts)
		{
			if (eventTexts.Count > 0)
			{
				String first = eventTexts[0];
				eventTexts.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public SaleOrder DequeueSaleOrder()
	{
		lock (notices)
		{
			if (notices.Count > 0)
			{
				SaleOrder first = notices[0];
				notices.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public String DequeueSaleOrderText()
	{
		lock (noticeTexts)
		{
			if (noticeTexts.Count > 0)
			{
				String first = noticeTexts[0];
				noticeTexts.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public Sale DequeueSale()
	{
		lock (reports)
		{
			if (reports.Count > 0)
			{
				Sale first = reports[0];
				reports.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public String DequeueSaleText()
	{
		lock (reportTexts)
		{
			if (reportTexts.Count > 0)
			{
				String first = reportTexts[0];
				reportTexts.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public CartItem DequeueCartItem()
	{
		lock (orders)
		{
			if (orders.Count > 0)
			{
				CartItem first = orders[0];
				orders.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public String DequeueCartItemText()
	{
		lock (orderTexts)
		{
			if (orderTexts.Count > 0)
			{
				String first = orderTexts[0];
				orderTexts.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public OrderLine DequeueOrderLine()
	{
		lock (signals)
		{
			if (signals.Count > 0)
			{
				OrderLine first = signals[0];
				signals.RemoveAt(0);
				return first;
			}
		}
		return null;
	}

	public String DequeueOrderLineText()
	{
		lock (signalTexts)
		{
			if (signalTexts.Count > 0)
			{
				String first = signalTexts[0];
				signalTexts.RemoveAt(0);
				return first;
			}
		}
		return null;
	}
}
