// AlmServer: a stand-in for the ALM ("qcbin") server that the REST client (part 044) talks to.
// A small HTTP server on 127.0.0.1 that keeps domains, projects, users and entities in memory and
// answers the REST paths the client uses: login (Basic and external header) with LWSSO tokens
// made by the project's own token code (047 SSOWrapper), site sessions, domains and projects,
// entity collections (query, paging, CRUD, bulk, copy, lock, versions, storage, attachments,
// audits, commands), customization, server time and site parameters, event logs and the agent's
// alternate-authentication commands. It is not the real server: it only does what the client's
// calls need, computing each answer from the request and the store.
//
// Usage: mono AlmServer.exe [--port N] [--user name:password[:viewer]]... [--project DOMAIN/PROJECT[:EXT,..]]...
//                           [--site-param NAME=VALUE]... [--server-version V]
// Defaults come from AlmServer.exe.config (Port, Users, Projects, SiteParams). Clients use
// http://127.0.0.1:<port>/qcbin as their UriPrefix, and the same LW_CRYPTO_INIT_STRING.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;

namespace AlmServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = int.Parse(ConfigurationManager.AppSettings["Port"] ?? "8080");
            List<string> users = new List<string>();
            List<string> projects = new List<string>();
            List<string> siteParams = new List<string>();
            string serverVersion = null;

            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--user": users.Add(args[i + 1]); break;
                    case "--project": projects.Add(args[i + 1]); break;
                    case "--site-param": siteParams.Add(args[i + 1]); break;
                    case "--server-version": serverVersion = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("Unknown argument " + args[i]);
                        return 1;
                }
            }

            Store store = new Store();
            store.Configure(users.Count > 0 ? string.Join(";", users) : ConfigurationManager.AppSettings["Users"],
                            projects.Count > 0 ? string.Join(";", projects) : ConfigurationManager.AppSettings["Projects"],
                            siteParams.Count > 0 ? string.Join(";", siteParams) : ConfigurationManager.AppSettings["SiteParams"]);
            if (serverVersion != null)
            {
                store.ServerVersion = serverVersion;
            }

            using (AlmServerHost host = new AlmServerHost(store, port))
            {
                host.Start();
                Console.WriteLine("ALM stand-in listening on " + host.UriPrefix);
                new ManualResetEvent(false).WaitOne();
            }
            return 0;
        }
    }
}
