using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace IXVEVO.ALM.Lab.Agent.WindowsSessionsManager
{
    /// <summary>
    /// Publishes SSEInteractiveSessionCredentials received from LabApi.
    /// Performs the IPC through memory mapped file.
    ///
    /// Hosted by LabApi - for interactive sessions SSE must run with credentials other than the ones used by LabApi. 
    /// The memory mapped file implementation assures SSE has access to credentials that it needs for interactive session.
    /// </summary>
    public class MemoryMappedFileCredentialsPublisher : IDisposable
    {
        private const string MAP_NAME = @"Global\ProtectDataTest";
        private bool _disposed = false;
        private MemoryMappedFile _mmFile;
        private SSEInteractiveSessionCredentials _credentials;
        private byte[] _serializedCredentials = null;

        public MemoryMappedFileCredentialsPublisher(SSEInteractiveSessionCredentials credentials)
        {
            _credentials = credentials;
            CreateMemoryMappedFile();
        }

        /// <summary>
        /// Save the credentials in the mapped file.
        /// </summary>
        public void Save()
        {
            using (MemoryMappedViewStream stream = _mmFile.CreateViewStream())
            {
                stream.Write(SerializedCredentials, 0, SerializedCredentials.Length);
                stream.Flush();
            }            
        }

        private byte[] SerializedCredentials
        {
            get
            {
                if (_credentials == null)
                {
                    return null;
                }
                if (_serializedCredentials == null)
                {
                    _serializedCredentials = _credentials.ToByteArray();
                }
                return _serializedCredentials;
            }
        }

        private void CreateMemoryMappedFile()
        {
            if (_mmFile == null)
            {
                MemoryMappedFileSecurity security = new MemoryMappedFileSecurity();
                // Only interactive logons, such as the session SSE runs in, may read the
                // credentials; the publisher writes through the handle it creates.
                security.SetAccessRule(new AccessRule<MemoryMappedFileRights>(new SecurityIdentifier(WellKnownSidType.InteractiveSid, null), MemoryMappedFileRights.Read, AccessControlType.Allow));

                _mmFile = MemoryMappedFile.CreateOrOpen(MAP_NAME, SerializedCredentials.Length, MemoryMappedFileAccess.ReadWriteExecute, MemoryMappedFileOptions.DelayAllocatePages, security, HandleInheritability.Inheritable   );                
            }
        }

        private void DestroyMemoryMappedFile()
        {
            if (_mmFile != null)
            {
                _mmFile.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    DestroyMemoryMappedFile();
                }                
                _disposed = true;
            }
        }
    }
}
