/*
 * Gathers the machine details sent with activation and renewal requests: hardware identifiers,
 * install date, product version and computer name. BuildActivationData reads them through
 * ISystemHardware's TryGetHardwareIdentifier, which turns lookup exceptions into null, and returns
 * a new instance that carries only the four properties.
 */
using GlobalAutoCorrect.Core.SystemInformation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GlobalAutoCorrect.Core.Activation
{

    public class ActivationCustomerData : IActivationCustomerData
    {
        private readonly ISystemHardware systemHardware;
        private readonly IRegistryValues registry;
        private readonly IAssemblyInformation assemblyInformation;

        /// <summary>
        /// Used for the object that BuildActivationData returns; its service fields stay null.
        /// </summary>
        public ActivationCustomerData()
        { }

        /// <summary>
        /// Uses the real WMI-backed hardware reader and assembly information, with the given
        /// registry.
        /// </summary>
        public ActivationCustomerData(IRegistryValues registry)
        {
            this.systemHardware = new SystemHardware();
            this.assemblyInformation = new AssemblyInformation();
            this.registry = registry;
        }

        public ActivationCustomerData(ISystemHardware systemHardware,
                                      IRegistryValues registry,
                                      IAssemblyInformation assemblyInformation)
        {
            if (systemHardware == null)
            {
                throw new ArgumentNullException(nameof(systemHardware));
            }

            if (registry == null)
            {
                throw new ArgumentNullException(nameof(registry));
            }

            if (assemblyInformation == null)
            {
                throw new ArgumentNullException(nameof(assemblyInformation));
            }

            this.systemHardware = systemHardware;
            this.registry = registry;
            this.assemblyInformation = assemblyInformation;
        }

        public string MachineName { get; set; }
        public string[] Hardware { get; set; }
        public DateTime InstallDate { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// Drive serials and the MAC form the hardware list. A missing install date throws, while a
        /// blank version or machine name gets a placeholder.
        /// </summary>
        public ActivationCustomerData BuildActivationData()
        {
            var hardware = new List<string>();
            var mac = this.systemHardware.TryGetHardwareIdentifier<string>(this.systemHardware.GetMacAddress);
            var identifier = this.systemHardware.TryGetHardwareIdentifier<string[]>(()=> { return this.systemHardware.GetHardriveSerialNumber().ToArray();
            });

            // Blank MAC and no drive serials gives a single placeholder entry.
            if (String.IsNullOrWhiteSpace(mac)
                && identifier != null
                && identifier.Length == 0)
            {
                hardware = new List<string> { "(no hardware IDs)" };
            }
            else if (String.IsNullOrWhiteSpace(mac)
                && identifier != null
                && identifier.Length != 0)
            {
                hardware = new List<string>(identifier);
            }
            else if (identifier != null && identifier.Length == 0)
            {
                hardware = new List<string> { mac };
            }
            // With both present, the drive serials come first and the MAC last; two drives and a
            // MAC give three entries. When the drive lookup itself failed (null), no branch
            // matches and the list stays empty.
            if (!String.IsNullOrWhiteSpace(mac) && identifier != null && identifier.Length != 0)
            {
                hardware = identifier.ToList();
                hardware.Add(mac);
            }
            var installDate = this.registry.GetValue(RegistryValue.InstallDate);

            if (String.IsNullOrWhiteSpace(installDate))
            {
                // Unlike the other fields, the install date has no fallback value.
                throw new ArgumentNullException("dateTime");
            }

            var dt = DateTime.ParseExact(installDate, "yyyyMMdd", CultureInfo.CurrentCulture);
            var version = this.assemblyInformation.VersionNumber();
            if (String.IsNullOrWhiteSpace(version))
            {
                version = "0.0.0.0";
            }
            var machine = this.systemHardware.TryGetHardwareIdentifier<string>(() => { return this.systemHardware.GetComputerName(); });
            if (String.IsNullOrWhiteSpace(machine))
            {
                machine = "(unknown)";
            }

            return new ActivationCustomerData
            {
                MachineName = machine,
                Hardware = hardware.ToArray(),
                InstallDate = dt,
                Version = version
            };
        }
    }
}
