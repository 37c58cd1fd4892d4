// Starts the stand-in for the servers the field-log app talks to (see FieldLogServerHost):
// dotnet run --project stubs/FieldLogServer -- --urls http://127.0.0.1:5080 [--DataDirectory DIR]
using System.Threading.Tasks;

namespace FieldLogServer
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            await FieldLogServerHost.Create(args).RunAsync();
        }
    }
}
