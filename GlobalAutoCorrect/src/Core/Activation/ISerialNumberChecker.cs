/*
 * Serial number checks: a checksum test against a list of ISerialCheckers, separator removal,
 * classification into V4SerialType, and mapping a type to a GlobalAutoCorrectTitle.
 */
using System.Collections.Generic;
using GlobalAutoCorrect.Core.Dto;

namespace GlobalAutoCorrect.Core.Activation
{
    public interface ISerialNumberChecker
    {
        bool CheckSerialNumberMatchedChecksum(List<ISerialCheckers> serialCheckers, string serialNumber);

        string StripSerialNumberSeparators(string serialNumber);

        V4SerialType CheckIfV4SerialAndType(string serialNumber);

        GlobalAutoCorrectTitle GetV4SerialTitle(V4SerialType setialType);
    }

    public enum V4SerialType
    {
        /// <summary>
        /// Invalid is first, so it is the value of an uninitialised V4SerialType.
        /// </summary>
        Invalid,
        Normal,
        Nfr,
        SiteLicence,
        None,
    }
}
