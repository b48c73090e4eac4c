using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Licensing
{
    public enum LicenceType
    {
        Single = 0,
        Freemium = 1,
        Group = 2,
        DSA = 3,
        AccessToWork = 4,
        Premium = 5,
    }

    public enum SingleLicenceType
    {
        Single = 0,
        DSA = 1,
        GFL = 2,
        AccessToWork = 3,
    }

    public enum LicenceValidation
    {
        InvalidID = 0, 
        Stale = 1, 
        Expired = 2, 
        EmailAuthentication = 3, 
        OK = 4 
    }

    public enum ProviderType
    {
        microsoft = 0,
        microsoftonline = 1,
        facebook = 2,
        twitter = 3,
        linkedin = 4,
        yahoo = 5,
        google = 6,
        none = 7,
    }

    public enum LicenceParameter
    {
        ProductInfo = 0,
        Email = 1,
        UnEncryptedEmail = 2,
        UnEncryptedProductCode = 3,
        Expiry = 4,
        StartDate = 5,
        ProductID = 6,
        ProductCode = 7,
        LastLogin = 8,
        LicenceType = 9,
        DaysOffline = 10,
        Features = 11,
        MaxDays = 12,
        ProviderType = 13,
        GUID = 14,
        OptOut = 15,
        DaysLeft = 16,
        UpgradeLink = 17,
        RWMedical = 18,
        ReadWrite = 19,
        ActivationLimitReached = 20,
        USBLastCopyDate = 21,
        TakeHomeUser = 22,
        GroupUserEmail = 23,
        AutoUpdate = 24,
        Culture = 25,
        RWArabic = 26,
        Reseller = 27,
        Perpetual = 28,
        Restricted = 29,
        Workplace = 30,
        Username = 31,
        Override = 32,
        SingleLicenceType = 33,
        AccessCode = 34,
        UserCount = 35,
        TakeHomeEnrolledSeats = 36,
        Market = 37,
        Unlimited = 38,
        SugarLicenseCreationDate = 39,
        LatestToolbarUI = 40,
    }

    public enum Culture
    {
        UK = 0,
        US = 1,
        CA = 2,
        AU = 3,
        AR = 4,
        ES = 5,
        FR = 6,
    }

    public enum OrganisationType
    {
        Education = 0,
        DSA = 1,
        Corporate = 2,
    }

    public enum MarketPlace
    {
        Workplace = 0,
        Education = 1
    }

    /// <summary>
    /// The parameters of a licence file that its callers read.
    /// </summary>
    public class LicenseData
    {
        /// <summary>
        /// The features the licence grants, each one present being true; null when the licence could not be read.
        /// </summary>
        public Dictionary<string, bool> Features { get; set; }
    }

    /// <summary>
    /// Reads a licence file whose lines are Parameter=Value, the parameters being those of <see cref="LicenceParameter"/>.
    /// </summary>
    public class LicenseService
    {
        public LicenseData Load(string path)
        {
            var licenseData = new LicenseData();
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception)
            {
                return licenseData;
            }

            foreach (var line in lines)
            {
                var separator = line.IndexOf('=');
                if (separator > 0 && line.Substring(0, separator).Trim() == LicenceParameter.Features.ToString())
                {
                    licenseData.Features = line.Substring(separator + 1)
                        .Split(',')
                        .Select(feature => feature.Trim())
                        .Where(feature => feature.Length > 0)
                        .Distinct()
                        .ToDictionary(feature => feature, feature => true);
                }
            }

            return licenseData;
        }
    }
}
