using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Updater.Tests
{
    /// <summary>
    /// Runs one of the two programs as its users do, in its own Mono process, since both end
    /// with Environment.Exit or an exit code.
    /// </summary>
    static class Child
    {
        public static string NewFolder()
        {
            string lsFolder = Path.Combine(Path.GetTempPath(), "updater-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lsFolder);
            return lsFolder;
        }

        /// <summary>Writes a key's values in Mono's registry file format.</summary>
        public static void WriteRegistryValues(string pKeyFolder, string pValuesXml)
        {
            Directory.CreateDirectory(pKeyFolder);
            File.WriteAllText(Path.Combine(pKeyFolder, "values.xml"), "<values>" + pValuesXml + "</values>");
        }

        /// <summary>Returns the exit code; an environment value of null removes that variable.</summary>
        public static int Run(string pProgram, string[] pArgs, params string[] pEnvironment)
        {
            ProcessStartInfo loStart = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pProgram) + "\" " + string.Join(" ", pArgs));
            loStart.UseShellExecute = false;
            loStart.RedirectStandardError = true;
            for (int i = 0; i < pEnvironment.Length; i += 2)
            {
                loStart.EnvironmentVariables.Remove(pEnvironment[i]);
                if (pEnvironment[i + 1] != null)
                    loStart.EnvironmentVariables[pEnvironment[i]] = pEnvironment[i + 1];
            }

            using (Process loProcess = Process.Start(loStart))
            {
                loProcess.StandardError.ReadToEndAsync();
                if (!loProcess.WaitForExit(120 * 1000))
                {
                    loProcess.Kill();
                    Assert.Fail(pProgram + " did not end");
                }
                return loProcess.ExitCode;
            }
        }
    }
}
