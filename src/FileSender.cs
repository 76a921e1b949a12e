using System;
using System.Net.Sockets;
internal sealed class FileSender
{
	public FileSender()
	{
	}
	public static void SendFile(String fileName, String host, int port)
	{
		try
		{
			TcpClient client = new TcpClient(host, port);
			try
			{
				client.NoDelay = true;
				client.LingerState = new LingerOption(true, 0);
				client.Client.SendFile(fileName);
			}
			finally
			{
				client.Close();
			}
		}
		catch
		{
		}
	}
}
