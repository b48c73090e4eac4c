using System;
using System.Collections.Generic;
using GlobalAutoCorrect.Core.Activation;

namespace GacRegister
{
    /// <summary>
    /// Writes a serial number that passes the checksum as Global AutoCorrect's serial, where Activation reads it.
    /// </summary>
    public class SerialRegistration
    {
        public static readonly string GlobalAutoCorrectKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Jalnetro\Global AutoCorrect";

        private readonly List<ISerialCheckers> serialCheckers;
        private readonly ISerialNumberChecker serialNumberChecker = new SerialNumberChecker();
        private readonly IRegistryValues registry = new RegistryValues(GlobalAutoCorrectKey);

        public SerialRegistration(List<ISerialCheckers> serialCheckers)
        {
            if (serialCheckers == null)
            {
                throw new ArgumentNullException(nameof(serialCheckers));
            }

            this.serialCheckers = serialCheckers;
        }

        /// <summary>
        /// Writes the serial, without its separators, when it passes one of the checkers; else writes nothing.
        /// </summary>
        public bool TryRegister(string serialNumber)
        {
            var serial = this.serialNumberChecker.StripSerialNumberSeparators(serialNumber ?? string.Empty);
            try
            {
                if (!this.serialNumberChecker.CheckSerialNumberMatchedChecksum(this.serialCheckers, serial))
                {
                    return false;
                }
            }
            catch (Exception e) when (e is ArgumentNullException || e is FormatException)
            {
                // Empty, or holding a character that is not a digit.
                return false;
            }

            this.registry.SetValue(RegistryValue.Serial, serial);
            return true;
        }
    }
}
