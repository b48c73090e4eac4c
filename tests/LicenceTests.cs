using System;
using System.Collections.Generic;
using System.IO;
using Licensing;
using Licensing.ManagedUser;
using Licensing.SingleUser;
using Xunit;

namespace Tests
{
    public class LicenceTests
    {
        [Fact]
        public void LicenceWithoutTheAutoCorrectFeatureOrNoLicenceIsRefused()
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(path, new[] { "LicenceType=Single", "Features=Prediction, SpeechMaker", "Expiry=2030-01-01" });
                foreach (var licence in new ILicenseService[] { new SingleUserLicense(path), new ManagedUserLicense(path), new SingleUserLicense(path + ".missing"), new ManagedUserLicense(path + ".missing") })
                {
                    Assert.False(licence.IsLicenseCorrectForRwAutoCorrect(licence.GetLicenseData()));
                }

                Assert.True(new SingleUserLicense(path).GetLicenseData().Features["SpeechMaker"]);
                Assert.Null(new ManagedUserLicense(path + ".missing").GetLicenseData().Features);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LicenceDataWithTheAutoCorrectFeatureIsAccepted()
        {
            var licenseData = new LicenseData { Features = new Dictionary<string, bool> { { "AutoCorrect", true } } };

            Assert.True(new SingleUserLicense(string.Empty).IsLicenseCorrectForRwAutoCorrect(licenseData));
            Assert.True(new ManagedUserLicense(string.Empty).IsLicenseCorrectForRwAutoCorrect(licenseData));
        }
    }
}
