using System;
using System.Diagnostics.CodeAnalysis;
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

}
