/*
 * Stores and finds personalization records through the generic entity base, matching them by user
 * name and path and optionally narrowing by entity id. Each lookup builds a NameValueCollection
 * query and wraps it in a Filter; where one record is wanted, the match with the highest ID is
 * picked. Persist uses that lookup to choose between create and update, and Clone copies one user
 * and path pair's data into another through Persist.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.Platform.Common;

namespace IXVEVO.PC.BL.QC.Personalizations
{
	/// <summary>
	/// Implementation of the IPersonalizationBL interface.
	/// </summary>
	public class PersonalizationBL : EntityBL<IPersonalization, Personalization>, IPersonalizationBL
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public PersonalizationBL()
			: base("personalizations")
		{
		}

		/// <summary>
		/// User names containing GLOBAL_USER_NAME are wrapped in single quotes before becoming the
		/// filter value; other names pass unchanged. A null userName makes Contains throw.
		/// </summary>
		private NameValueCollection BuildUniqueFilter(string userName, string path)
		{
			NameValueCollection retVal = new NameValueCollection(2);
			if(userName.Contains(Personalization.GLOBAL_USER_NAME)){
				userName = String.Format("'{0}'", userName);
			}
			retVal.Add(Personalization.USER_NAME, userName);
			retVal.Add(Personalization.PATH, path);

			return retVal;
		}

		/// <summary>
		/// Filters by path and entity id only, with no user name, so records of every user for that
		/// entity match.
		/// </summary>
		private NameValueCollection BuildUniqueFilter(string path, int entityId)
		{
			NameValueCollection retVal = new NameValueCollection(2);
			 
			retVal.Add(Personalization.PATH, path);
			retVal.Add(Personalization.ENTITY_ID, entityId.ToString());

			return retVal;
		}


		private NameValueCollection BuildUniqueFilter(string userName, string path, int id)
		{
			NameValueCollection retVal = new NameValueCollection(3);
			if (userName.Contains(Personalization.GLOBAL_USER_NAME))
			{
				userName = String.Format("'{0}'", userName);
			}
			retVal.Add(Personalization.USER_NAME, userName);
			retVal.Add(Personalization.PATH, path);
			retVal.Add(Personalization.ENTITY_ID, id.ToString());

			return retVal;
		}

		private IPersonalization Get(string userName, string path)
		{
			NameValueCollection uniqueFilter = BuildUniqueFilter(userName, path);
			Filter filter = new Filter { Query = uniqueFilter };
			return GetUnique(filter);
		}

		/// <summary>
		/// When several records match, the one with the largest ID is returned; when none match,
		/// the result is null.
		/// </summary>
		private IPersonalization GetUnique(Filter filter)
		{
			IList<IPersonalization> personalizations = Get(filter);
			if (personalizations.Count > 0)
			{
                // return the item with the highest ID
                return personalizations.OrderByDescending(a => a.ID).First();
			
			}

			return null;
		}
		public IPersonalization Get(string userName, string path, int id)
		{
			NameValueCollection uniqueFilter = BuildUniqueFilter(userName, path, id);
			Filter filter = new Filter { Query = uniqueFilter };
			return GetUnique(filter);
		}

		public IList<IPersonalization> Get(string path, int entityId)
		{
			NameValueCollection uniqueFilter = BuildUniqueFilter(path, entityId);
			Filter filter = new Filter { Query = uniqueFilter };
			return Get(filter);
		}

		/// <summary>
		/// Ignores the date range and returns the records whose path is not Online, using the base
		/// query syntax.
		/// </summary>
		public override IList<IPersonalization> GetHeaders(DateRange filter)
		{
			return this.GetByQuery("{path[<>'Online']}", false);
		}

		/// <summary>
		/// Works as an upsert. With an entity id, it looks for a match on user, path and id;
		/// otherwise on user and path only. A match is updated under the found record's ID with the
		/// given values; without a match, a new record is created.
		/// </summary>
		public void Persist(IPersonalization personalization)
		{
			IPersonalization persToUpdate;
			if (personalization.EntityID != null)
			{
				persToUpdate = Get(
					personalization.UserName, personalization.Path, (int)personalization.EntityID);
			}
			else
			{
				persToUpdate = Get(personalization.UserName, personalization.Path);
			}	
			
			if (persToUpdate == null)
			{
				Create(personalization);
			}
			else
			{
				Update(persToUpdate.ID, personalization);
			}
		}

		/// <summary>
		/// A missing source still produces a record, with empty data, for the new user and path. No
		/// EntityID is assigned here before Persist runs.
		/// </summary>
		public void Clone(string userName, string path, string newUserName, string newPath)
		{
			IPersonalization source = this.Get(userName, path);
			IPersonalization cloned = BLRegistry.Resolve<IPersonalization>();
			cloned.Data = String.Empty;
			if (source != null)
			{
				cloned.Data = source.Data;
			}
			cloned.UserName = newUserName;
			cloned.Path = newPath;

			this.Persist(cloned);
		}
	}
}
