using System;
using System.Collections.Generic;
using GacRegister;
using GlobalAutoCorrect.Core.Activation;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// GacRegister writes the serial where Activation reads it, in Mono's registry (run.sh gives it a folder of its own).
    /// </summary>
    public class SerialRegistrationTests : IDisposable
    {
        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Jalnetro\Global AutoCorrect", false);
        }

        [Fact]
        public void OnlyASerialThatPassesTheCheckersIsWrittenWithoutItsSeparators()
        {
            var registry = new RegistryValues(SerialRegistration.GlobalAutoCorrectKey);
            var registration = new SerialRegistration(new List<ISerialCheckers> { new SerialCheckers(6, 5, 5, 4, 5) });

            foreach (var refused in new[] { " ", "11111111111111111111111111", "1111111111111111111111112", "111111111111111111111111A" })
            {
                Assert.False(registration.TryRegister(refused));
                Assert.Null(registry.GetValue(RegistryValue.Serial));
            }

            Assert.True(registration.TryRegister("11111-11111-11111-11111-11111"));
            Assert.Equal("1111111111111111111111111", registry.GetValue(RegistryValue.Serial));
        }
    }
}
