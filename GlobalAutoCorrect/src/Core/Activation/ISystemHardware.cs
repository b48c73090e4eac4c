/*
 * Reads machine identifiers (computer name, MAC address and drive serial numbers) and runs any
 * caller-supplied identifier lookup through TryGetHardwareIdentifier.
 */
using System;
using System.Collections.Generic;

namespace GlobalAutoCorrect.Core.Activation
{
    public interface ISystemHardware
    {
        string GetComputerName();

        string GetMacAddress();

        List<string> GetHardriveSerialNumber();

        T TryGetHardwareIdentifier<T>(Func<T> getHardwareIdentifier);
    }
}
