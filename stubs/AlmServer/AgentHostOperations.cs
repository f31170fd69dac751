// Stand-in for the ALM server (see Program.cs): the lab agent's side of the alternate-
// authentication path (rest/alt-auth/domains/{d}/projects/{p}/ssehostoperations/...), as the agent
// (016) and the tray (018) call it. registerHost (AlmServerHost.cs) keeps the host's public key;
// the execution-item poll holds the request until an item is queued for the host (or the hold
// time passes), refuses a host whose lowest server version is above the server's (HTTP 403), and
// hands the item out encrypted with the host's key; the agent's reports are kept in
// Store.HostEvents. Two commands of the stand-in's own let a caller queue an item and read the
// reports back over HTTP: queueExecutionItem (host-name, execution-item) and hostReports.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace AlmServer
{
    public partial class AlmServerHost
    {
        /// <summary>The reports an agent sends about its execution items and itself.</summary>
        public static readonly string[] AgentReports =
        {
            "executionItemStarted", "executionItemRunProgress", "executionItemFinished",
            "executionItemStopped", "executionItemAborted", "hostFailed"
        };

        private int? _pollHoldMilliseconds;

        /// <summary>
        /// How long a poll with nothing to hand out is held (appSetting PollHoldSeconds, else 20 s).
        /// </summary>
        public int PollHoldMilliseconds
        {
            get
            {
                if (!_pollHoldMilliseconds.HasValue)
                {
                    _pollHoldMilliseconds = int.Parse(ConfigurationManager.AppSettings["PollHoldSeconds"] ?? "20", CultureInfo.InvariantCulture) * 1000;
                }
                return _pollHoldMilliseconds.Value;
            }
            set { _pollHoldMilliseconds = value; }
        }

        /// <summary>
        /// Queues an execution item (the &lt;Tasks&gt; XML) for a host and wakes its waiting poll.
        /// The caller holds no lock on the store.
        /// </summary>
        public void QueueExecutionItem(string hostName, string tasksXml)
        {
            lock (Store)
            {
                Enqueue(hostName, tasksXml);
            }
        }

        /// <summary>
        /// The agent's calls this file answers; null leaves the call to HostOperation.
        /// </summary>
        private Response AgentHostOperation(Request request, ProjectStore project, string command, Dictionary<string, string> inputs)
        {
            switch (command)
            {
                case "getExecutionItem":
                    return GetExecutionItem(project, Input(inputs, "uniqueId"), Input(inputs, "hostCompatibilityVersion"));
                case "queueExecutionItem":
                    Enqueue(Input(inputs, "host-name"), Input(inputs, "execution-item"));
                    return Response.Text(string.Empty);
                case "hostReports":
                    return Response.Of(new XElement("Reports", Store.HostEvents
                        .Where(e => e.Project == project.Name && AgentReports.Contains(e.Command))
                        .Select(e => new XElement("Report", new XAttribute("Command", e.Command),
                            e.Inputs.Select(i => new XElement("Input", new XAttribute("Name", i.Key), i.Value))))));
            }
            if (AgentReports.Contains(command))
            {
                return Response.Text(string.Empty);
            }
            return null;
        }

        private void Enqueue(string hostName, string tasksXml)
        {
            if (string.IsNullOrEmpty(hostName) || string.IsNullOrEmpty(tasksXml))
            {
                throw new HttpError(HttpStatusCode.BadRequest, "bad-request", "An execution item needs a host name and its XML");
            }
            Queue<string> items;
            if (!Store.ExecutionItems.TryGetValue(hostName, out items))
            {
                items = new Queue<string>();
                Store.ExecutionItems[hostName] = items;
            }
            items.Enqueue(tasksXml);
            Monitor.PulseAll(Store);
        }

        /// <summary>
        /// Runs under the store's lock; waiting releases it until an item is queued.
        /// </summary>
        private Response GetExecutionItem(ProjectStore project, string hostName, string lowestServerVersion)
        {
            if (CompareVersions(Store.ServerVersion, lowestServerVersion) < 0)
            {
                throw new HttpError(HttpStatusCode.Forbidden, null,
                    string.Format("The host works with server version {0} or later; this server is {1}", lowestServerVersion, Store.ServerVersion));
            }

            DateTime deadline = DateTime.UtcNow.AddMilliseconds(PollHoldMilliseconds);
            while (true)
            {
                Queue<string> items;
                string publicKey = HostPublicKey(project, hostName);
                if (publicKey != null && Store.ExecutionItems.TryGetValue(hostName ?? string.Empty, out items) && items.Count > 0)
                {
                    return Response.Text(Encrypt(items.Dequeue(), publicKey));
                }

                TimeSpan left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                {
                    return Response.Text(string.Empty);
                }
                Monitor.Wait(Store, left);
            }
        }

        /// <summary>
        /// The key registerHost kept for the host ("modulus-exponent", each Base64), or null.
        /// </summary>
        private static string HostPublicKey(ProjectStore project, string hostName)
        {
            EntityRecord host = project.Collection("hosts").Entities.Values
                .FirstOrDefault(h => string.Equals(h.Get("name"), hostName, StringComparison.OrdinalIgnoreCase));
            string key = host != null ? host.Get("public-key") : null;
            return string.IsNullOrEmpty(key) ? null : key;
        }

        /// <summary>
        /// The text in blocks of (key size / 8 - 42) bytes, each RSA-encrypted with OAEP padding,
        /// joined and Base64-encoded (as the agent's CryptoUtilities decrypts it).
        /// </summary>
        public static string Encrypt(string text, string publicKey)
        {
            string[] parts = publicKey.Split('-');
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            using (MemoryStream encrypted = new MemoryStream())
            {
                rsa.ImportParameters(new RSAParameters { Modulus = Convert.FromBase64String(parts[0]), Exponent = Convert.FromBase64String(parts[1]) });
                byte[] plain = Encoding.UTF8.GetBytes(text);
                int blockSize = rsa.KeySize / 8 - 42;
                for (int offset = 0; offset < plain.Length; offset += blockSize)
                {
                    byte[] block = new byte[Math.Min(blockSize, plain.Length - offset)];
                    Buffer.BlockCopy(plain, offset, block, 0, block.Length);
                    byte[] cipher = rsa.Encrypt(block, true);
                    encrypted.Write(cipher, 0, cipher.Length);
                }
                return Convert.ToBase64String(encrypted.ToArray());
            }
        }
    }
}
