using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FieldLogServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CALBETOR.Tests.Server
{
    /// <summary>
    /// Runs the field-log server in this process on a free loopback port with a fresh store.
    /// </summary>
    public class ServerFixture : IAsyncLifetime
    {
        private WebApplication _app;

        public string DataDirectory { get; } = Path.Combine(Path.GetTempPath(), "fls-test-" + Guid.NewGuid().ToString("N"));

        public string Url { get; private set; }

        /// <summary>
        /// The server's store, to see what reached the server.
        /// </summary>
        public TableStore Store => _app.Services.GetRequiredService<TableStore>();

        public async Task InitializeAsync()
        {
            _app = await FieldLogServerHost.StartAsync("http://127.0.0.1:0", DataDirectory);
            Url = _app.Urls.First().TrimEnd('/');
        }

        public async Task DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
            Directory.Delete(DataDirectory, true);
        }
    }
}
