using System;

namespace Licensing.SingleUser 
{
    public class SingleUserLicense : ILicenseService
    {
        private string licenseFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)+"\\Jalnetro\\ReadAndWrite\\12\\ReadAndWrite.licence";

        public SingleUserLicense(string LicenseFilePath)
        {
            licenseFilePath = LicenseFilePath;
        }

        public LicenseData GetLicenseData()
        {
            LicenseService lService = new LicenseService();
            LicenseData licenseData = lService.Load(licenseFilePath);

            return licenseData;
        }

        public bool IsLicenseCorrectForRwAutoCorrect(LicenseData licenseData)
        {
            bool hasFeatureAutocorrect = false;
            if (licenseData.Features != null)
            {
                licenseData.Features.TryGetValue("AutoCorrect", out hasFeatureAutocorrect);
            }

            return hasFeatureAutocorrect;
        }
    }
}
