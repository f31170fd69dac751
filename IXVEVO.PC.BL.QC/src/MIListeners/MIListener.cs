/*
 * Describes an MI listener entity and queries listeners by purpose. QCSchemaParams holds the
 * server field names, which serve both in the FieldName attributes and as the purpose filter key
 * in MIListenerBL, so the mapping and the queries share one set of keys. CreationDate is declared
 * nullable.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.MIListeners;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.MIListeners
{
    public class MIListener : Api.NamedResource, IMIListener
    {
        public static class QCSchemaParams
        {
            public const string PURPOSE = "purpose";
            public const string IP = "ip";
            public const string NAME = "name";
            public const string COMMENTS = "comments";
        }

        /// <summary>
        /// Holds the creation-date field name and is the key mapped to CreationDate.
        /// </summary>
        public const string LAST_MODIFIED = "creation-date";

        public MIListener() : base("MIListener")
        {
        }

        [FieldName(QCSchemaParams.COMMENTS)]
        public string Comments { get; set; }

        [FieldName(QCSchemaParams.IP)]
        public string Ip { get; set; }

        [FieldName(QCSchemaParams.PURPOSE)]
        public string Purpose { get; set; }

        [FieldName(LAST_MODIFIED)]
        public DateTime? CreationDate { get; set; }

        [FieldName(QCSchemaParams.NAME)]
        public override string Name { get; set; }
    }

    public class MIListenerBL : Api.EntityBL<IMIListener, MIListener>, IMIListenerBL
    {
        public MIListenerBL()
            : base("mi-listeners")
        {
        }

        /// <summary>
        /// Matches purpose exactly against the unquoted value Monitoring and returns all matches as
        /// a list.
        /// </summary>
        public IList<IMIListener> GetMonitoringMIListeners()
        {
            var query = new NameValueCollection
            {
                { MIListener.QCSchemaParams.PURPOSE, "Monitoring" }
            };

            Filter filter = new Filter
            {
                Query = query
            };

            return Get(filter);
        }

        /// <summary>
        /// Uses GetUnique because a single Diagnostics listener is wanted, unlike the list returned
        /// for Monitoring.
        /// </summary>
        public IMIListener GetDiagnosticsMIListener()
        {
            NameValueCollection query = new NameValueCollection();
            query.Add(MIListener.QCSchemaParams.PURPOSE, "Diagnostics");
            
            Filter filter = new Filter
            {
                Query = query,
            };
            return GetUnique(filter);
        }

    }
}
