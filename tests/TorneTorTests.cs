/*
 * Runs TorneTor.exe in a child Mono process against a registry folder built for each case and
 * checks whether Upgrade_Flag2 with the value 1 ends up in the version key.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Updater.Tests
{
    public class TorneTorTests : IDisposable
    {
        /// <summary>
        /// MONO_REGISTRY_PATH makes this folder the child's registry root, so LocalMachine keys are
        /// written beneath it.
        /// </summary>
        private readonly string m_sRegistry = Child.NewFolder();
        private readonly string m_sHome = Child.NewFolder();

        private static string Value(string pName, string pType, object pValue)
        {
            return new XElement("value", new XAttribute("name", pName), new XAttribute("type", pType), pValue).ToString();
        }

        /// <summary>
        /// Every run here ends in the error message after the registry step (Mono has no Windows
        /// system folder); without DISPLAY that message ends the process at once.
        /// </summary>
        [Theory]
        [InlineData("10.0.0", null, 0, "", true)]
        [InlineData("x64", "10.0.0", 0, "", true)]
        [InlineData("9.5.1", null, 0, "", false)]
        [InlineData("10.0.0", null, 0, "/Vu", false)]
        [InlineData("10.0.0", null, 98, "", false)]
        public void UpgradeFlagIsWrittenOnlyForAVersion10InstallOffVirtualMachinesAndNotExtreme(string pVersion, string pVersion64, int pEdition, string pArg, bool pFlagged)
        {
            string lsVendorKey = Path.Combine(m_sRegistry, "LocalMachine/software/mirilix software");
            string lsVersionKey = Path.Combine(lsVendorKey, "pushbutton pdf");
            Child.WriteRegistryValues(lsVendorKey, Value("Edition", "int", pEdition));
            // Version64 is written only when the case gives one; in the second case the flag is
            // expected even though Version itself is not a version number.
            Child.WriteRegistryValues(lsVersionKey, Value("Version", "string", pVersion) + (pVersion64 == null ? "" : Value("Version64", "string", pVersion64)));

            // The exit code is not checked, since every case ends in the error message; only the
            // registry file decides the result.
            Child.Run("TorneTor.exe", new[] { pArg }, "MONO_REGISTRY_PATH", m_sRegistry, "HOME", m_sHome, "DISPLAY", null);

            // Reads back the version key's values file to see whether the flag is there with the
            // value 1.
            bool lbFlagged = XDocument.Load(Path.Combine(lsVersionKey, "values.xml")).Descendants("value")
                .Any(v => (string)v.Attribute("name") == "Upgrade_Flag2" && v.Value == "1");
            Assert.Equal(pFlagged, lbFlagged);
        }

        public void Dispose()
        {
            Directory.Delete(m_sRegistry, true);
            Directory.Delete(m_sHome, true);
        }
    }
}
