/*
 * Finds the machine's first usable IPv4 address and runs a UDP socket that sends, broadcasts and
 * receives datagrams through caller-supplied callbacks. Start must run before Send, Broadcast or
 * Stop, because it creates the shared client and stores the send callback. It also launches a
 * receive loop that lasts until the socket fails or is closed.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

public class WindowsPhone8Tools
{
    private static bool IsValidAddress(IPAddress address)
    {
        if (address.AddressFamily != AddressFamily.InterNetwork)
            return false;

        if (address.Equals(IPAddress.Loopback))
            return false;

        if (address.Equals(IPAddress.None))
            return false;

        if (address.Equals(IPAddress.Any))
            return false;

        return true;
    }

    public static string GetLocalIP()
    {
        IPAddress ip = IPAddress.Loopback;

        try
        {
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress address in host.AddressList)
            {
                if (IsValidAddress(address))
                {
                    ip = address;
                    break;
                }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("TNTools.LocalAddress: " + e.Message);
        }

        return ip.ToString();
    }

    public delegate void OnReceiveCallBack(byte[] data, int length, string senderIP, int senderPort);
    public delegate void OnSendCallBack();

    private UdpClient client;
    private OnSendCallBack sendCallBack;

    public void Start(int port, OnReceiveCallBack rCallBack, OnSendCallBack sCallBack)
    {
        client = new UdpClient(port);
        client.EnableBroadcast = true;
        sendCallBack = sCallBack;
        Receive(client, rCallBack);
    }

    /// <summary>
    /// Fire-and-forget loop: Stop closing the client ends it through the silently caught
    /// exceptions.
    /// </summary>
    private async void Receive(UdpClient udp, OnReceiveCallBack rCallBack)
    {
        try
        {
            while (true)
            {
                UdpReceiveResult result = await udp.ReceiveAsync();
                rCallBack(result.Buffer, result.Buffer.Length, result.RemoteEndPoint.Address.ToString(), result.RemoteEndPoint.Port);
            }
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }

    public void Stop()
    {
        client.Close();
    }

    public void Send(IPEndPoint ip, byte[] buffer, int position, int size)
    {
        // The span throws if position plus size runs past the buffer, and the send callback is
        // then skipped.
        client.Send(buffer.AsSpan(position, size), ip);
        sendCallBack();
    }

    public void Broadcast(int port, byte[] buffer, int position, int size)
    {
        Send(new IPEndPoint(IPAddress.Broadcast, port), buffer, position, size);
    }
}
