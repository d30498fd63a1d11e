// Stands in for the vendor's web services: `mono ServicesStub.exe PORT` serves http://127.0.0.1:PORT/ until Enter.
using System;

namespace ServicesStub
{
    static class Program
    {
        static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            var server = new Server();
            server.Start(port);
            Console.WriteLine("Services stand-in on http://127.0.0.1:" + port + "/ (Enter stops it)");
            // Without a console (started in the background) ReadLine returns null at once, so wait for ever.
            if (Console.ReadLine() == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            server.Stop();
        }
    }
}
