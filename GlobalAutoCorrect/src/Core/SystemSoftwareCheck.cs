/*
 * Reports Word as installed when HKEY_CLASSES_ROOT has a Word.Application subkey; the opened key
 * is disposed after the check.
 */
using Microsoft.Win32;

namespace GlobalAutoCorrect.Core
{
	internal class SystemSoftwareCheck : ISystemSoftwareCheck
	{
		public bool IsWordInstalled()
		{
			using (RegistryKey officeKey = Registry.ClassesRoot.OpenSubKey("Word.Application"))
			{
				if (officeKey == null)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}
	}
}
