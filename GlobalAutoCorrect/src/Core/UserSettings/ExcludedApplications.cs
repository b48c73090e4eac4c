/*
 * Serialisable list of process names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobalAutoCorrect.Core.UserSettings
{
	[DataContract(Name = "ExcludedApplications")]
	public class ExcludedApplications
	{
		/// <summary>
		/// DataContractSerializer creates instances without running constructors, so this
		/// initialisation applies only to instances made in code.
		/// </summary>
		public ExcludedApplications()
		{
			this.ProcessNames = new List<string>();
		}

		[DataMember(Name = "ProcessNames", Order = 1)]
		public List<string> ProcessNames;
	}
}
