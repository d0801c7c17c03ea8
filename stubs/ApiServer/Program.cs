// Stand-in for the app's API server, listening on 127.0.0.1 only: the command line.
//   dotnet run --project stubs/ApiServer -- [--port 5080] [--data DIR] [--min-app-version 1.2.0]
//                                           [--new-users-need-consent]
using System;
using System.Threading;

namespace ClickSnap.Stubs.Api
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 5080;
            string dataDir = null;
            var options = new ApiServerOptions { Log = Console.Out };

            for (var i = 0; i < args.Length; i++)
            {
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
                try
                {
                    switch (args[i])
                    {
                        case "--port":
                            port = int.Parse(Next());
                            if (port < 1 || port > 65535) throw new ArgumentException("--port must be 1..65535");
                            break;
                        case "--data":
                            dataDir = Next();
                            break;
                        case "--min-app-version":
                            options.MinAppVersion = Version.Parse(Next());
                            break;
                        case "--new-users-need-consent":
                            options.NewUsersNeedConsent = true;
                            break;
                        case "--help":
                        case "-h":
                            Console.WriteLine("usage: ApiServer [--port 5080] [--data DIR] [--min-app-version X.Y[.Z]] [--new-users-need-consent]");
                            return 0;
                        default:
                            throw new ArgumentException("unknown option " + args[i]);
                    }
                }
                catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is OverflowException)
                {
                    Console.Error.WriteLine("ApiServer: " + ex.Message);
                    return 2;
                }
            }

            var done = new ManualResetEventSlim();
            using (var host = ApiServer.Start(port, dataDir, options))
            {
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
                Console.WriteLine("ClickSnap API stand-in listening on " + host.BaseAddress + " (and " + host.SecureAddress + "), data " + host.DataDir
                    + (options.MinAppVersion != null ? ", min app version " + options.MinAppVersion : ""));
                done.Wait();
            }
            return 0;
        }
    }
}
