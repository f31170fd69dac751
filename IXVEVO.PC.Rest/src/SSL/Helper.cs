using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Exceptions;
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace IXVEVO.PC.Rest.SSL
{
    /// <summary>
    /// Static helper class for handling SSL certificates like getting certificates from Windows certificates store
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Shared by all extension methods in this static class.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Helper));

        const string SUBJECT_KEY_IDENTIFIER_OID = "2.5.29.14";

        /// <summary>
        /// Search for the specific client certificate to be use for SSL negotiation and adds with the HttpWebRequest 
        /// </summary>
        /// <param name="webRequest">the web request to be sent</param>
        /// <param name="uri">the web server responding to the request</param>
        public static void AddCertificate(this HttpWebRequest webRequest, Uri uri)
        {
            _logger.Entry("AddCertificate");
            // Throws PCException when zero or several matching certificates exist, so the request
            // is never sent without exactly one client certificate.
            X509Certificate2 sslCert = FindCertificateBySubjectName(uri.DnsSafeHost);
            _logger.Debug($"Using the SSL certificate '{sslCert.Subject}'");
            webRequest.ClientCertificates.Add(sslCert);
            _logger.Exit("AddCertificate");
        }

        /// <summary>
        /// Checks if the uri is using SSL/HTTPS
        /// </summary>
        /// <param name="uri">the uri to be checked</param>
        /// <returns>true if it's an SSL uri</returns>
        public static bool IsSecured(this Uri uri)
        {
            // Only the scheme decides; the port is not considered.
            return (uri.Scheme.Equals("https", StringComparison.InvariantCultureIgnoreCase)
                 );
        }

        /// <summary>
        /// Drops the first two bytes of the extension's raw data, taken here as the tag and length
        /// header. Input shorter than two bytes throws.
        /// </summary>
        private static byte[] ASNDecode(byte[] id)
        {
            byte[] keyid = new byte[id.Length - 2];
            Buffer.BlockCopy(id, 2, keyid, 0, keyid.Length);
            return keyid;
        }

        /// <summary>
        /// Byte-wise equality: true when both are the same reference or both null, false when
        /// exactly one is null or the lengths differ.
        /// </summary>
        private static bool CompareArray(byte[] a, byte[] b)
        {

            if (a == b)
                return true;

            if (a == null || b == null)
                return false;

            if (a.Length != b.Length)
                return false;

            int len = a.Length;
            // Compares from the last byte down to index 0.
            while (--len > -1)
            {
                if (a[len] != b[len])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Collects every root certificate whose key identifier matches under any of four
        /// derivations: CAPI SHA-1 hash, the stored extension, short SHA-1 hash, or the certificate
        /// hash.
        /// </summary>
        private static X509Certificate2Collection FindCertificateByKeyIdentifier(byte[] keyIdentifier)
        {
            X509Certificate2Collection lCertificates = new X509Certificate2Collection();
            X509Store rootStore = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            try
            {
                // OpenExistingOnly makes Open fail instead of creating the store when it is
                // missing.
                rootStore.Open(OpenFlags.OpenExistingOnly);

                foreach (X509Certificate2 RootCert in rootStore.Certificates)
                {
                    if (CompareArray(keyIdentifier, GetKeyIdentifierFromCAPI(RootCert)) ||
                        CompareArray(keyIdentifier, GetKeyIdentifierFromExtension(RootCert)) ||
                        CompareArray(keyIdentifier, GetKeyIdentifierFromPublicKey(RootCert)) ||
                        CompareArray(keyIdentifier, GetKeyIdentifierFromRawData(RootCert)))
                        lCertificates.Add(RootCert);
                    else
                        RootCert.Reset();
                }
                return lCertificates;
            }
            catch (Exception)
            {
                // Any failure returns the matches found so far instead of throwing.
                return lCertificates;
            }
            finally
            {
                // Runs on both the return and the error path.
                rootStore.Close();
            }
        }

        /// <summary>
        /// Goes over all certificates in the Local Machine->Root Certification Authorities certificate store and return the client certificate with the specific subject name.
        /// The method look for valid certificates and fails if there are no valid certificates or if it found more than one.
        /// </summary>
        /// <param name="subjectName">The subject of the client/web server certificate</param>
        /// <returns>Returns the single valid certificate with the subject name</returns>
        private static X509Certificate2 FindCertificateBySubjectName(string subjectName)
        {
            // Client certificates are looked up in the machine Root store, not the Personal store.
            X509Store rootStore = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            try
            {
                rootStore.Open(OpenFlags.ReadOnly);
                // The match is on the whole distinguished name, so a certificate whose subject has
                // more parts than CN alone is not found.
                string distinguishedName = $"CN={subjectName}";

                // The true argument keeps only certificates that are currently valid.
                var foundCerts = rootStore.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, distinguishedName, true);

                if (foundCerts.Count == 0)
                {
                    throw new PCException($"No valid SSL certificate was found for the subject '{subjectName}'");
                }
                if (foundCerts.Count > 1)
                {
                    throw new PCException($"Found more than one valid certificate for the subject '{subjectName}'");
                }

                return foundCerts[0];
            }
            finally
            {
                rootStore.Close();
            }
        }

        private static byte[] GetKeyIdentifierFromCAPI(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            X509SubjectKeyIdentifierExtension subjectKeyIdentifier = new X509SubjectKeyIdentifierExtension(certificate.PublicKey, X509SubjectKeyIdentifierHashAlgorithm.CapiSha1, false);
            return ASNDecode(subjectKeyIdentifier.RawData);
        }

        private static byte[] GetKeyIdentifierFromExtension(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            // Returns null when the certificate lacks the Subject Key Identifier extension;
            // CompareArray then treats this as no match.
            X509SubjectKeyIdentifierExtension subjectKeyIdentifier = certificate.Extensions[SUBJECT_KEY_IDENTIFIER_OID] as X509SubjectKeyIdentifierExtension;
            byte[] keyIdentifier = null;
            if (subjectKeyIdentifier != null)
            {
                keyIdentifier = ASNDecode(subjectKeyIdentifier.RawData);
            }
            return keyIdentifier;
        }

        private static byte[] GetKeyIdentifierFromPublicKey(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            X509SubjectKeyIdentifierExtension subjectKeyIdentifier = new X509SubjectKeyIdentifierExtension(certificate.PublicKey, X509SubjectKeyIdentifierHashAlgorithm.ShortSha1, false);
            return ASNDecode(subjectKeyIdentifier.RawData);
        }

        private static byte[] GetKeyIdentifierFromRawData(X509Certificate certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            // The certificate hash is compared as the key identifier without the two-byte header
            // removal.
            return certificate.GetCertHash();
        }
    }
}
