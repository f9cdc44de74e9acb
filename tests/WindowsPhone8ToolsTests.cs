/*
 * Runs checks on the UDP tool and exits with the failure count. Later checks reuse the sender and
 * listener started by earlier ones, so order matters.
 */
#:project ../src/WindowsPhone8Tools.csproj
#:property PublishAot=false
using System.Net;

int passed = 0, failed = 0;
void Check(string name, Func<bool> test)
{
    bool ok = false;
    try
    {
        // Any exception thrown by a test counts as a failure.
        ok = test();
    }
    catch
    {
    }
    if (ok) passed++;
    else
    {
        failed++;
        Console.WriteLine("FAILED " + name);
    }
}

Check("GetLocalIP", () => WindowsPhone8Tools.GetLocalIP() == "10.77.0.1");

string? got = null;
int sends = 0;
WindowsPhone8Tools sender = new WindowsPhone8Tools(), listener = new WindowsPhone8Tools();
Check("Stop", () =>
{
    sender.Start(5001, null, () => sends++);
    sender.Stop();
    sender.Start(5001, null, () => sends++);
    Thread.Sleep(200); // the receive that Stop ended would crash the process by now
    return true;
});
Check("Send", () =>
{
    listener.Start(5002, (data, length, ip, port) => got = Convert.ToHexString(data, 0, length) + " " + ip + ":" + port, null);
    // Offset 1, length 2 sends bytes 2 and 3, expected as 0203 from the sender's port 5001.
    sender.Send(new IPEndPoint(IPAddress.Loopback, 5002), new byte[] { 1, 2, 3, 4 }, 1, 2);
    return SpinWait.SpinUntil(() => got != null, 2000) && got == "0203 127.0.0.1:5001" && sends == 1;
});
Check("Broadcast", () =>
{
    got = null;
    sender.Broadcast(5002, new byte[] { 5 }, 0, 1);
    // A broadcast should arrive stamped with the local address, not loopback.
    return SpinWait.SpinUntil(() => got != null, 2000) && got == "05 10.77.0.1:5001";
});

Console.WriteLine(passed + " passed, " + failed + " failed");
return failed;
