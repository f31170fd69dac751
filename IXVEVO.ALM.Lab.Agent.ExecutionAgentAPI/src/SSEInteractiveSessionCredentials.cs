using System;
using System.IO;
using System.Text;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI
{
    /// <summary>
    /// The user of the interactive (execution) session: user name, password as configured, and
    /// domain.
    /// </summary>
    [Serializable]
    public class SSEInteractiveSessionCredentials
    {
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public string Domain { get; private set; }

        public SSEInteractiveSessionCredentials(string userName, string password, string domain)
        {
            UserName = userName;
            Password = password;
            Domain = domain;
        }

        /// <summary>
        /// The credentials as bytes: user name, password and domain, each as a length-prefixed
        /// UTF-8 string (a null value is written as an empty string).
        /// </summary>
        public byte[] ToByteArray()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write(UserName ?? string.Empty);
                writer.Write(Password ?? string.Empty);
                writer.Write(Domain ?? string.Empty);
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
