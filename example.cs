/*
 * Chats on the port in args[0]: prints each received datagram as sender ip:port and UTF-8 text,
 * and sends each typed line until input ends, then stops.
 */
#:project src/WindowsPhone8Tools.csproj
using System.Net;
using System.Text;

Console.WriteLine("local IP " + WindowsPhone8Tools.GetLocalIP());
int port = int.Parse(args[0]);
WindowsPhone8Tools chat = new WindowsPhone8Tools();
chat.Start(port, (data, length, ip, senderPort) => Console.WriteLine(ip + ":" + senderPort + " " + Encoding.UTF8.GetString(data, 0, length)), () => { });
string? line;
while ((line = Console.ReadLine()) != null)
{
    byte[] buffer = Encoding.UTF8.GetBytes(line);
    // A second argument picks one recipient instead of broadcasting.
    if (args.Length > 1) chat.Send(new IPEndPoint(IPAddress.Parse(args[1]), port), buffer, 0, buffer.Length);
    else chat.Broadcast(port, buffer, 0, buffer.Length);
}
Thread.Sleep(500);
chat.Stop();
