namespace Licensing
{
    public interface ILicenseService
    {
        LicenseData GetLicenseData();
        bool IsLicenseCorrectForRwAutoCorrect(LicenseData licenseData);
    }
}
