using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
internal sealed class FileReceiver
{
	public FileReceiver()
	{
	}
	public static void ReceiveFile(String fileName, int port)
	{
		try
		{
			TcpListener listener = new TcpListener(IPAddress.Any, port);
			listener.Start();
			try
			{
				TcpClient client = listener.AcceptTcpClient();
				try
				{
					client.NoDelay = true;
					client.LingerState = new LingerOption(true, 0);
					NetworkStream stream = client.GetStream();
					try
					{
						FileStream localFileStream = File.Create(fileName);
						try
						{
							Byte[] buffer = new Byte[2048];
							int read;
							while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
							{
								localFileStream.Write(buffer, 0, read);
							}
						}
						finally
						{
							localFileStream.Close();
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
			finally
			{
				listener.Stop();
			}
		}
		catch
		{
		}
	}
}
