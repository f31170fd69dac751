/*
 * Carries a file over WCF as a streamed message: name and length travel as headers receivers must
 * understand, and the content stream is the only body member.
 */
using System;
using System.IO;
using System.ServiceModel;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.LT.Model.Transfer
{
    [MessageContract(WrapperName = "RemoteFileInfo", WrapperNamespace = "http://www.vendor.example/LTOP/2009/09", IsWrapped = true)]
    public class RemoteFileInfo : IDisposable
    {
        [MessageHeader(MustUnderstand = true)]
        public String FileName { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public long Length { get; set; }
        [MessageBodyMember(Order = 0)]
        public Stream FileByteStream { get; set; }

        /// <summary>
        /// Closes the stream and clears the reference, so a second call does nothing; anyone still
        /// holding the stream finds it closed.
        /// </summary>
        public void Dispose()
        {
            if (this.FileByteStream != null)
            {
                this.FileByteStream.Close();
                this.FileByteStream = null;
            }
        }

        public RemoteFileInfo(string fileName, long length, Stream fileByteStream)
        {
            this.FileName = fileName;
            this.Length = length;
            this.FileByteStream = fileByteStream;
        }

        public RemoteFileInfo() { }
    }
}
