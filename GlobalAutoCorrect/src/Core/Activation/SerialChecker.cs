/*
 * Validates 25-digit serial numbers by checksum, and reads the machine details used in activation
 * data. SerialNumberChecker splits the digits into five fixed groups of positions and compares
 * each group's sum with the five totals of a SerialCheckers set. A serial passes when any supplied
 * set matches. ProductCheckers returns all four static sets, while only the two V4 sets decide the
 * licence type and title. SystemHardware reads the computer name, MAC address and drive serials
 * through WMI.
 */
using GlobalAutoCorrect.Core.Dto;
using GlobalAutoCorrect.Core.Logging;
using GlobalAutoCorrect.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GlobalAutoCorrect.Core.Activation
{
    public class SerialNumberChecker : ISerialNumberChecker
    {
        /// <summary>
        /// Shared instances, so every list from ProductCheckers holds these same objects.
        /// </summary>
        public static readonly SerialCheckers V41Windows = new SerialCheckers(14, 30, 18, 12, 23);
        public static readonly SerialCheckers V4Windows = new SerialCheckers(22, 20, 18, 20, 22);
        public static readonly SerialCheckers OldWin = new SerialCheckers(36, 20, 40, 28, 20);
        public static readonly SerialCheckers OldMac = new SerialCheckers(26, 30, 14, 19, 23);

        /// <summary>
        /// The checkers of the serial numbers that Global AutoCorrect accepts.
        /// </summary>
        public static List<ISerialCheckers> ProductCheckers()
        {
            return new List<ISerialCheckers> { V41Windows, V4Windows, OldWin, OldMac };
        }

        /// <summary>
        /// A null list or blank serial throws ArgumentNullException, and an empty list returns
        /// false. The serial must be exactly 25 characters, so a hyphenated form has to go through
        /// StripSerialNumberSeparators first. Any non-digit character makes int.Parse throw
        /// FormatException.
        /// </summary>
        public bool CheckSerialNumberMatchedChecksum(List<ISerialCheckers> serialCheckers, string serialNumber)
        {
            if (serialCheckers == null)
            {
                throw new ArgumentNullException(nameof(serialCheckers));
            }

            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentNullException(nameof(serialNumber));
            }
            
            var serialNumberCharArray = serialNumber.ToCharArray();

            if (serialNumberCharArray.Length != 25)
            {
                return false;
            }

            var serialArray = new List<int>();

            foreach (char c in serialNumberCharArray)
            {
                serialArray.Add(int.Parse(c.ToString()));
            }

            foreach (ISerialCheckers serialChecker in serialCheckers)
            {
                if (this.CheckSerialNumbers(serialArray.ToArray(),
                                serialChecker.FirstTotal,
                                serialChecker.SecondTotal,
                                serialChecker.ThridTotal,
                                serialChecker.FourthTotal,
                                serialChecker.FifthTotal))
                { 
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes hyphens, tabs and spaces. For example, five groups of five digits joined by
        /// hyphens shrink from 29 to 25 characters.
        /// </summary>
        public string StripSerialNumberSeparators(string serialNumber)
        {
            var separators = new string[] { "-", "\t", " " };

            foreach (var s in separators)
            {
                serialNumber = serialNumber.Replace(s, string.Empty);
            }

            return serialNumber;
        }

        /// <summary>
        /// The five groups have 6, 5, 5, 4 and 5 positions and use each of the 25 positions exactly
        /// once. A passing serial's digit sum therefore equals the sum of the five totals. The
        /// checks stop at the first group that misses.
        /// </summary>
        private bool CheckSerialNumbers(int[] serialArray, int firstTotal, int secondTotal, int thridTotal, int fourthTotal, int fifthTotal)
        {
            if ((serialArray[0] + serialArray[4] + serialArray[13] + serialArray[17] + serialArray[21] + serialArray[23]) != firstTotal)
            {
                return false;
            }

            if ((serialArray[2] + serialArray[3] + serialArray[5] + serialArray[22] + serialArray[24]) != secondTotal)
            {
                return false;
            }

            if ((serialArray[10] + serialArray[11] + serialArray[15] + serialArray[16] + serialArray[19]) != thridTotal)
            {
                return false;
            }

            if ((serialArray[7] + serialArray[8] + serialArray[18] + serialArray[20]) != fourthTotal)
            {
                return false;
            }

            if ((serialArray[1] + serialArray[6] + serialArray[9] + serialArray[12] + serialArray[14]) != fifthTotal)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns None for a blank serial, Invalid for a wrong length or no V4 match, and
        /// otherwise a type chosen by the first digit. Serials that only match the older sets are
        /// Invalid here, and a non-digit makes Convert.ToInt32 throw.
        /// </summary>
        public V4SerialType CheckIfV4SerialAndType(string serialNumber)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                return V4SerialType.None;
            }
            var serialNumberCharArray = serialNumber.ToCharArray();

            if (serialNumberCharArray.Length != 25)
            {
                return V4SerialType.Invalid;
            }

            var checkSumArray = serialNumberCharArray.Select(c => Convert.ToInt32(c.ToString())).ToArray();

            var checkV4 = CheckSerialNumbers(checkSumArray.ToArray(),
                                                                V4Windows.FirstTotal,
                                                                V4Windows.SecondTotal,
                                                                V4Windows.ThridTotal,
                                                                V4Windows.FourthTotal,
                                                                V4Windows.FifthTotal);

            var checkV41 = CheckSerialNumbers(checkSumArray.ToArray(),
                                                                V41Windows.FirstTotal,
                                                                V41Windows.SecondTotal,
                                                                V41Windows.ThridTotal,
                                                                V41Windows.FourthTotal,
                                                                V41Windows.FifthTotal);

            if (checkV4 || checkV41)
            {

                // For example, a valid V4 serial starting with 8 is a site licence and one
                // starting with 9 is Nfr.
                switch (checkSumArray[0])
                {
                    case 8:
                        return V4SerialType.SiteLicence;
                    case 9:
                        return V4SerialType.Nfr;
                    default:
                        return V4SerialType.Normal;
                }
            }

            return V4SerialType.Invalid;
        }

        /// <summary>
        /// Nfr and SiteLicence add a suffix to the title; every other type gets the bare title.
        /// </summary>
        public GlobalAutoCorrectTitle GetV4SerialTitle(V4SerialType setialType)
        {
            switch (setialType)
            {
                case V4SerialType.Nfr:
                    return new GlobalAutoCorrectTitle(ResourceFormatStringCommands.Title().ToString(),
                                                      ResourceFormatStringCommands.Nfr().ToString());
                case V4SerialType.SiteLicence:
                    return new GlobalAutoCorrectTitle(ResourceFormatStringCommands.Title().ToString(), 
                                                      ResourceFormatStringCommands.SiteLicence().ToString());
                default:
                    return new GlobalAutoCorrectTitle(ResourceFormatStringCommands.Title().ToString());
            }
        }

    }

    /// <summary>
    /// Holds the five totals, matched in order to the five digit groups in CheckSerialNumbers.
    /// </summary>
    public class SerialCheckers : ISerialCheckers
    {
        public int FirstTotal { get; }

        public int SecondTotal { get; }

        public int ThridTotal { get; }

        public int FourthTotal { get; }

        public int FifthTotal { get; }


        public SerialCheckers(
            int firstTotal, 
            int secondTotal,
            int thridTotal,
            int fourthTotal,
            int fifthTotal)
        {
            this.FirstTotal = firstTotal;
            this.SecondTotal = secondTotal;
            this.ThridTotal = thridTotal;
            this.FourthTotal = fourthTotal;
            this.FifthTotal = fifthTotal;
        }
    }

    public class SystemHardware : ISystemHardware
    {
        /// <summary>
        /// Swallows any exception from the lookup and returns default(T), which is null for the
        /// string and array lookups used in activation data.
        /// </summary>
        public T TryGetHardwareIdentifier<T>(Func<T> getHardwareIdentifier)
        {
            try
            {
                return getHardwareIdentifier.Invoke();
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Returns the Name of the last Win32_ComputerSystem instance, or an empty string when
        /// there is none.
        /// </summary>
        public string GetComputerName()
        {
            var managementClass = new System.Management.ManagementClass("Win32_ComputerSystem");
            var name = managementClass.GetInstances();
            string machinename = "";
            foreach (System.Management.ManagementObject n in name)
            {
                machinename = (string)n["Name"];
            }
            return machinename;
        }

        /// <summary>
        /// Takes the MacAddress of the first IP-enabled adapter. Adapter objects are disposed only
        /// until a match is found, and an empty string comes back when no adapter qualifies.
        /// </summary>
        public string GetMacAddress()
        {
            var managementClass = new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration");
            var nics = managementClass.GetInstances();
            string MACAddress = string.Empty;
            foreach (System.Management.ManagementObject n in nics)
            {
                if (MACAddress == string.Empty)
                {
                    if ((bool)n["IPEnabled"])
                    {
                        MACAddress = n["MacAddress"].ToString();
                    }
                    n.Dispose();
                }
            }
            // Colon-separated hex pairs become one unbroken run of hex digits.
            MACAddress = MACAddress.Replace(":", "");
            return MACAddress;
        }
        /// <summary>
        /// Collects Win32_PhysicalMedia serial numbers in the order WMI returns them, skipping null
        /// or blank ones.
        /// </summary>
        public List<string> GetHardriveSerialNumber()
        {
            var serials = new List<string>();
            var driveSearcher2 = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");

            
            foreach (System.Management.ManagementObject driveObject in driveSearcher2.Get())
            {
                var serial = driveObject.GetPropertyValue("SerialNumber");
                if (!String.IsNullOrWhiteSpace(serial?.ToString()))
                {
                    serials.Add(serial?.ToString());
                }
            }
            return serials;
        }
    }
}
