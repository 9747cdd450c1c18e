// Stands in for the phone: Xamarin.Forms platform services, the screen as text, touches as typed commands.
// This file is the phone's switch: it starts the app on the phone and reads the user's touches from standard input,
// one command a line, printing the screen after each. Options: --server URL (default http://127.0.0.1:5080/),
// --data DIR (default ./phone-data: the app's preferences and database).
using System;
using System.IO;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var server = "http://127.0.0.1:5080/";
            var data = Path.Combine(Directory.GetCurrentDirectory(), "phone-data");
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--server" && i + 1 < args.Length)
                {
                    server = args[++i];
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("Options: --server URL (default " + server + "), --data DIR (default ./phone-data)");
                    return 2;
                }
            }
            // The screen goes to standard output; what the app writes to the console on its main thread is shown on the
            // screen, and what it writes on other threads (its background service) goes to standard error.
            var screen = Console.Out;
            Console.SetOut(Console.Error);
            using (var phone = PhoneHost.Start(server, data))
            {
                screen.WriteLine("Phone stand-in: the app talks to " + phone.ServerUrl + ", keeps its data in " + phone.DataDir);
                screen.WriteLine(PhoneHost.Help);
                screen.WriteLine(phone.Do("screen"));
                string line;
                while (!phone.HasQuit && (line = Console.In.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    {
                        continue;
                    }
                    screen.WriteLine();
                    screen.WriteLine("> " + line.Trim());
                    screen.WriteLine(phone.Do(line));
                    screen.Flush();
                }
            }
            return 0;
        }
    }
}
