// Console start of the host stand-in (see HostServer.cs): type "KEY CMD [DATA]" to send a notice.
using System;
using System.Threading.Tasks;

namespace Host
{
    class Program
    {
        static async Task Main(string[] args)
        {
            var host = new HostServer(args.Length > 0 ? args[0] : null);
            await host.StartAsync();
            Console.WriteLine("Host stand-in on ws://127.0.0.1:27527. Type: KEY CMD [DATA]");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var parts = line.Trim().Split(' ', 3);
                if (parts.Length < 2)
                {
                    continue;
                }
                int sent = await host.SendAsync(parts[0], parts[1], parts.Length > 2 ? parts[2] : "");
                Console.WriteLine(sent == 0 ? "no plug-in connected with " + parts[0] : "sent to " + sent);
            }
            await host.WaitForShutdownAsync();
        }
    }
}
