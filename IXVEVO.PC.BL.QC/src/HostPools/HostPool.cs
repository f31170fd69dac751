/*
 * Represents one host pool record under the "HostPool" type name. Name, description and assigned
 * hosts are bound to schema fields through FieldName attributes. The five host counts are read
 * from the resource indexer on every access and converted to integers. Nothing is cached, so each
 * read reflects the current field value.
 */
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.HostPools
{
	public class HostPool : NamedResource, BL.HostPools.IHostPool
	{
		public const string NAME = "name";
		public const string DESCRIPTION = "description";
		public const string ASSIGNED_HOSTS = "assigned-hosts";

		public HostPool():base("HostPool")
		{
		}

		[FieldName(NAME)]
		public override string Name { get; set; }

		[FieldName(DESCRIPTION)]
		public string Description { get; set; }

		[FieldName(ASSIGNED_HOSTS)]
		public string AssignedHosts { get; set; }

		public int ControllerAndLoadGeneratorsAmount
		{
			get
			{
				int result = 0;
				// A missing or null count field yields 0. A present value goes through
				// Convert.ToInt32, so the text "4" gives 4 and non-numeric text throws
				// FormatException. The other four counts below follow the same null-to-zero rule.
				if (this["c-and-lg"] != null)
				{
					result = System.Convert.ToInt32(this["c-and-lg"]);
				}
				return result;
			}
		}

		public int ControllersAmount
		{
			get
			{
				int result = 0;
				if (this["controllers"] != null)
				{
					result = System.Convert.ToInt32(this["controllers"]);
				}
				return result;
			}
		}

		public int DataProcessorsAmount
		{
			get
			{
				int result = 0;
				if (this["dataprocessors"] != null)
				{
					result = System.Convert.ToInt32(this["dataprocessors"]);
				}
				return result;
			}
		}

		public int LoadGeneratorsAmount
		{
			get
			{
				int result = 0;
				if (this["loadgenerators"] != null)
				{
					result = System.Convert.ToInt32(this["loadgenerators"]);
				}
				return result;
			}
		}

		public int MachinesAmount
		{
			get
			{
				int result = 0;
				if (this["machines"] != null)
				{
					result = System.Convert.ToInt32(this["machines"]);
				}
				return result;
			}
		}
	}
}
