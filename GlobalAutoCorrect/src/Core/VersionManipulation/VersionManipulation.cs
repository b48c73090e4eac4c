/*
 * Parses major and minor numbers from a dotted string: "3.2.1" gives 3.2, "5" gives 5.0 and blank
 * gives 0.0, while a non-numeric part makes int.Parse throw.
 */
using System;

namespace GlobalAutoCorrect.Core.VersionManipulation
{
    public class VersionManipulation : IVersionManipulation
    {
		public Version ToVersion(string stringVersion)
		{
			if (string.IsNullOrWhiteSpace(stringVersion))
			{
				return new Version(0, 0);
			}
			var items = stringVersion.Split('.');
			if (items.Length == 1)
			{
				return new Version(int.Parse(items[0]), 0);
			}
			return new Version(int.Parse(items[0]), int.Parse(items[1]));
		}
	}
}
