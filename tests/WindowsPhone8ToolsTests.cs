#:project ../src/WindowsPhone8Tools.csproj
#:property PublishAot=false
int passed = 0, failed = 0;
void Check(string name, bool ok)
{
    if (ok) passed++;
    else
    {
        failed++;
        Console.WriteLine("FAILED " + name);
    }
}

Check("GetLocalIP", WindowsPhone8Tools.GetLocalIP() == "10.77.0.1");
Console.WriteLine(passed + " passed, " + failed + " failed");
return failed;
