using System;
using System.Net;
using System.Net.Sockets;
using AppWriter;
using AppWriter.Configuration;
using Xunit;

// Every test class with a ServicesFixture points the one ServicesUrl setting at its own stand-in, so classes must not run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppWriter.Tests
{
    /// <summary>
    /// Starts the services stand-in in-process on a free 127.0.0.1 port and points the ServicesUrl setting at it.
    /// Use it as IClassFixture&lt;ServicesFixture&gt;: each class gets a fresh stand-in (no OCR credits, default profiles).
    /// </summary>
    public class ServicesFixture : IDisposable
    {
        public const string UserName = "demo", Password = "demo", Email = "demo@example.com";

        public ServicesStub.Server Server { get; } = new ServicesStub.Server();
        public AppWriterConfiguration Configuration { get; } = new AppWriterConfiguration();

        public ServicesFixture()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Server.Start(port);
            Configuration.ServicesUrl = "http://127.0.0.1:" + port;
        }

        /// <summary>A service signed in as the demo user (not remembered) with the language's profile loaded.</summary>
        public AppWriterService SignedInService(string language = "da-DK")
        {
            var service = new AppWriterService(Configuration);
            Assert.True(service.Login(UserName, Password, false));
            service.GetProfile(language);
            return service;
        }

        /// <summary>OCR credits are paid: the demo user has none until a test grants some.</summary>
        public void GrantOcrCredits(int count) => Server.GrantOcrCredits(UserName, count);

        public void Dispose() => Server.Stop();
    }
}
