/*
 * Exposes mail server settings as typed properties over the resource's string-keyed value store.
 * Each property reads and writes one MAIL_* key through the base indexer, so the constants below
 * are the stored field names.
 */
using System;
using IXVEVO.PC.BL.PCServers;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.PCServers
{
	public class MailDetails : Resource, IMailDetails
	{
		public const string FORMAT = "MAIL_FORMAT";
		public const string MESSAGE_CHARSET = "MAIL_MESSAGE_CHARSET";
		public const string PROTOCOL = "MAIL_PROTOCOL";
		public const string SERVER_HOST = "MAIL_SERVER_HOST";
		public const string SERVER_PORT = "MAIL_SERVER_PORT";

		/// <summary> 
		/// msg format eg.text/html
		/// </summary> 
		public string Format
		{
            get { return Convert.ToString(base[FORMAT]); }
			set { base[FORMAT] = value; }
		}

		/// <summary> 
		/// msg charset
		/// </summary> 
        public string MessageCharSet
		{
			get { return Convert.ToString(base[MESSAGE_CHARSET]); }
			set { base[MESSAGE_CHARSET] = value; }
		}

		/// <summary> 
		/// Email protocol (supported : SMTP)
		/// </summary> 
        public string Protocol
		{
			get { return Convert.ToString(base[PROTOCOL]); }
			set { base[PROTOCOL] = value; }
		}

		/// <summary> 
		/// Email server host
		/// </summary> 
        public string ServerHost
		{
			get { return Convert.ToString(base[SERVER_HOST]); }
			set { base[SERVER_HOST] = value; }
		}

		/// <summary> 
		/// Email server port
		/// </summary> 
        public int ServerPort
		{
            // Unlike the string properties, the port is parsed from the stored value's text. A
            // stored "25" reads back as 25, and non-numeric text makes int.Parse throw. The setter
            // stores the int as given.
            get { return int.Parse(base[SERVER_PORT].ToString()); }
			set { base[SERVER_PORT] = value; }
		}
	}
}
