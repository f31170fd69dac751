/*
 * Defines a collaboration entry and the BL that creates and queries entries. Collaboration exposes
 * its field keys as public constants, and CollaborationBL reuses them for filters and header field
 * lists. The creation methods follow one pattern: resolve an ICollaboration from BLRegistry, stamp
 * DateTime.Now, set the creator, type and parent fields, and pass the result to Create. The Type
 * field is always the name of a CollaborationType value produced by ToString.
 */
using System;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Collaborations;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Collaborations
{
	public class Collaboration : NamedResource, ICollaboration
	{
		/// <summary>
		/// The constant is named LAST_MODIFIED, but it holds "creation-date" and is used for
		/// CreationDate.
		/// </summary>
		public const string LAST_MODIFIED = "creation-date";
		/// <summary>
		/// CreatedBy is stored under the field "data", and GetHeaders requests that same key.
		/// </summary>
		public const string CREATED_BY = "data";
		public const string DESCRIPTION = "description";
		public const string TYPE = "type";
		public const string PARENT_ID = "parent-id";

		public Collaboration()
			: base("collaboration")
		{
		}
		
		[FieldName(PARENT_ID)]
		public int? ParentID
		{
			get;
			set;
		}

		[FieldName(LAST_MODIFIED)] 
		public DateTime? CreationDate
		{
			get;
			set;
		}

		[FieldName(CREATED_BY)]
		public string CreatedBy
		{
			get;
			set;
		}

		[FieldName(DESCRIPTION)]
		public string Description
		{
			get;
			set;
		}

		[FieldName("name")]
		public override string Name
		{
			get;
			set;
		}

		[FieldName(TYPE)]
		public string Type
		{
			get;
			set;
		}
	}

	public class CollaborationBL : EntityBL<ICollaboration, Collaboration>, ICollaborationBL
	{
		public CollaborationBL() : base("collaborations") { }

		/// <summary>
		/// Fills a system notification and stores it through Create.
		/// </summary>
		public void CreateNotification(string entityId, string notification, CollaborationType collaborationType)
		{
			// The instance comes from BLRegistry rather than a new Collaboration, so the registry
			// decides which implementation is created.
			ICollaboration collaboration = BLRegistry.Resolve<ICollaboration>();
			
			// DateTime.Now is local server time, not UTC.
			collaboration.CreationDate = DateTime.Now;
			// System notifications use the fixed creator "_system_" and store the entity id in
			// Name.
			collaboration.CreatedBy = @"_system_";
			collaboration.Name = entityId;
			collaboration.Description = notification;
			collaboration.Type = collaborationType.ToString();

			Create(collaboration);
		}
		 
		public void CreateUserNotification(string notification, string createdBy, int? parentId)
		{
			ICollaboration collaboration = BLRegistry.Resolve<ICollaboration>();

			collaboration.CreationDate = DateTime.Now;
			collaboration.CreatedBy = createdBy;
			collaboration.Description = notification;
			collaboration.Type = CollaborationType.USER.ToString();
			collaboration.Name = @"";

			// ParentID stays unset when no parent is given, so top-level messages leave the field
			// empty.
			if (parentId.HasValue)
			{
				collaboration.ParentID = parentId.Value;
			}
            
			Create(collaboration);
		}

		/// <summary>
		/// A like records only creator, type and parent. No Description is set.
		/// </summary>
		public void CreateNotificationLike(string createdBy, int parentId)
		{
			ICollaboration collaboration = BLRegistry.Resolve<ICollaboration>();

			collaboration.CreationDate = DateTime.Now;
			collaboration.CreatedBy = createdBy;
			collaboration.Type = CollaborationType.USER_LIKE.ToString();
			collaboration.ParentID = parentId;
			collaboration.Name = @"";

			Create(collaboration);
		}

		public System.Collections.Generic.IList<ICollaboration> GetCollaborationDocuments()
		{
			var nameValueFilter = new System.Collections.Specialized.NameValueCollection();
			// The filter matches only on type equal to the FOLDER name, for example "FOLDER".
			nameValueFilter.Add(Collaboration.TYPE, 
						CollaborationType.FOLDER.ToString() 
			);
			var filter = new Filter {Query = nameValueFilter};
			return Get(filter, false, "");
		}

		public void CreateFolder(string name, int parentId, string createdBy)
		{
			ICollaboration collaboration = BLRegistry.Resolve<ICollaboration>();
			collaboration.Name = name;
			collaboration.CreationDate = DateTime.Now;
			collaboration.CreatedBy = createdBy;
			collaboration.Type = CollaborationType.FOLDER.ToString();
			collaboration.ParentID = parentId;
			Create(collaboration);
		}

		/// <summary>
		/// Limits the headers to id plus five listed fields and passes them, the creation-date key
		/// and null to the four-argument overload.
		/// </summary>
		public override System.Collections.Generic.IList<ICollaboration> GetHeaders(IXVEVO.PC.Platform.Common.DateRange filter)
		{
			var fields =
				new System.Collections.Generic.List<string>
				{
					"id",
					Collaboration.CREATED_BY,
					Collaboration.DESCRIPTION,
					Collaboration.LAST_MODIFIED,
					Collaboration.TYPE,
					PARENT_ID
				};
			return GetHeaders(filter, fields, Collaboration.LAST_MODIFIED, null);
		}
	}
}
