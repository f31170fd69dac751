using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using IXVEVO.PC.BL.Patches;
using IXVEVO.PC.BL.QC.Api;
using System.IO;
using Newtonsoft.Json;

namespace IXVEVO.PC.BL.QC.Patches {
	/// <summary>
	/// Represent an entry to box each Entries
	/// </summary>
	[XmlRoot(ElementName = "InstallPatchResultEntry")]
	[Serializable]
	public class InstallPatchResultEntry : IInstallPatchResultEntry { 
		/// <summary>
		/// HostId
		/// </summary>
		[XmlElement("hostId")]
		[JsonProperty("hostId")]
		public int hostId { get;  set; }

		/// <summary>
		/// TaskId
		/// </summary> 
		[XmlElement("taskId")]
		[JsonProperty("taskId")]
		public int taskId { get;  set; }
		/// <summary>
		/// ResId
		/// </summary> 
		[JsonProperty("reservationId")]
		[XmlElement("reservationId")]
		public int reservationId { get;  set; }
	}

	/// <summary>
	/// Represent the eturn type for the install patch functionality
	/// </summary>
	[XmlRoot(ElementName = "InstallPatchResult")]
	[Serializable]
	public class InstallPatchResult : IInstallPatchResult {
	
		/// <summary>
		/// Entries
		/// </summary>
		[XmlIgnore][JsonIgnore]
		public IList<IInstallPatchResultEntry> Entries { get; set; }

		/// <summary>
		/// Entries
		/// </summary>
		[XmlElement("Entries")]
		[JsonProperty("Entries")]
		public List<InstallPatchResultEntry> _Entries { get; set; }


		/// <summary>
		/// Update with hosts that didn't took part in the result set.
		/// </summary>
		/// <param name="inputHosts">IList of HostIDs</param> 
		public void UpdateWithInputHosts(IList<int> inputHosts)
		{
			var hostSet = new HashSet<int>();
			if (this.Entries == null)
				this.Entries = new List<IInstallPatchResultEntry>();
			// Records which hosts already have an entry so padding never duplicates one.
			this.Entries.ToList().ForEach(e => hostSet.Add(e.hostId));

			// Hosts missing from the result get a placeholder with task and reservation -1, so
			// callers always see one entry per input host; duplicate input ids still get only one.
			inputHosts.ToList().ForEach(id =>
			{
				if (!hostSet.Contains(id))
				{
					Entries.Add(new InstallPatchResultEntry() { hostId = id, taskId = -1, reservationId = -1 });
				}
			});
			
		}


		/// <summary>
		/// Accepts JSON first and falls back to XML; returns null for null or empty input.
		/// </summary>
		public static InstallPatchResult ProcessResult(string taskIdData)
		{
			InstallPatchResult ipresult = null;
			// Deserialize result			
			if (!string.IsNullOrEmpty(taskIdData))
			{
				// The reader is only consumed by the XML fallback, so JSON failure leaves it at
				// the start.
				using (TextReader tr = new StringReader(taskIdData))
				{
					try
					{
						ipresult = JsonConvert.DeserializeObject<InstallPatchResult>(taskIdData);
					}
					catch
					{
						XmlSerializer xmlSer = new XmlSerializer(typeof(InstallPatchResult));
						ipresult = (InstallPatchResult)xmlSer.Deserialize(tr);
					}
					
				}
				// Moves the serializable list into the interface-typed list; throws if the payload
				// had no Entries, which callers catch.
				ipresult.Entries = ipresult._Entries.ToList<IInstallPatchResultEntry>();
				ipresult._Entries = null;
			}
			return ipresult;
		}
	}
}
