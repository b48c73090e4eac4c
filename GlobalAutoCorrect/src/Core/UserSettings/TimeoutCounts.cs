/*
 * Serialisable list of timeout counts, and a container pairing it with a bucket size.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobalAutoCorrect.Core.UserSettings
{
	[CollectionDataContract(Name = "TimeoutCounts")]
	public class TimeoutCounts : List<int>
	{
		public TimeoutCounts() { }

		/// <summary>
		/// The argument sets the capacity only; the list still starts empty.
		/// </summary>
		public TimeoutCounts(int size) : base(size)
		{
		}
	}

	[DataContract(Name = "CorrectionsTimeoutCounts")]
	public class CorrectionsTimeoutCounts
	{
		[DataMember(Name = "BucketSize")]
		public int BucketSize { get; set; }

		[DataMember(Name = "TimeoutCounts")]
		public TimeoutCounts TimeCounts { get; set; }
	}

	
}
