using System;

namespace Licensing.ManagedUser
{
    public class ManagedUserLicense : ILicenseService
    {
        private string licenseFilePath = String.Empty;

        public ManagedUserLicense(string LicenseFilePath)
        {
            licenseFilePath = LicenseFilePath;
        }

        public LicenseData GetLicenseData()
        {
            LicenseService lService = new LicenseService();
            LicenseData licenseData = lService.Load(licenseFilePath);
            
            return licenseData ;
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
