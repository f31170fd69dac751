/*
 * Defines a host pool entity and its business-logic class. The entity exposes name, description
 * and linked hosts through FieldName-tagged properties, and reads a host count straight from the
 * indexer. AutPoolBL binds EntityBL to the IAutPool interface and the AutPool class.
 */
using IXVEVO.PC.BL.AutPools;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.AutPools
{
	public class AutPool : NamedResource, IAutPool
	{
		public AutPool()
			: base("AutHostPool")
		{
		}

		[FieldName("name")]
		public override string Name
		{
			get;
			set;
		}

        [FieldName("description")]
        public string Description
        {
            get;
            set;
        }

        [FieldName("linked-hosts")]
        public string AssignedHosts
        {
            get;
            set;
        }

		public int MachinesAmount
		{
			get
			{
				int machinesAmount = 0;
                // If the indexer returns null, the count stays 0. Otherwise Convert.ToInt32
                // converts the value, so a stored "3" yields 3.
                if (this["linked-hosts-count"] != null)
				{
					machinesAmount = System.Convert.ToInt32(this["linked-hosts-count"]);
				}
				return machinesAmount;
			}
		}
	}

	public class AutPoolBL : EntityBL<IAutPool, AutPool>, IAutPoolBL
	{
		public AutPoolBL()
			: base(@"aut-host-pools")
		{
		}
	}
}
