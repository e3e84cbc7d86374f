/*
 * Removes earlier installs of the product before a newer one is installed, and reports the outcome
 * as the process exit code. Main reads the recorded version from HKLM and may set an upgrade flag
 * when that version already starts with MAJOR_VER. It maps the version to MSI product codes
 * through an x86 switch or an x64 switch. Each code found under Windows\Installer is uninstalled
 * by msiexec, and its InstallShield leftovers are then deleted from disk and from the Uninstall
 * keys. An unmatched version makes the code try every known product code and then check the
 * Version value again; any uncaught exception shows a message box and returns -1.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Generic;

namespace TorneTor
{
    /// <summary>
    /// Holds only constants and Main. All working state lives in Main's locals, so the steps run
    /// strictly top to bottom: read the registry, build the code list, stop the print process,
    /// uninstall each code, clean up, and check the result.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// This is compared as a string prefix, not as a number. "10.0.0".StartsWith("10") is true
        /// and "9.5.1" is false, so any version text that begins with the characters 1 and 0
        /// passes.
        /// </summary>
        public const string MAJOR_VER = "10";
        /// <summary>
        /// When the Version value equals this exact text, the real version is read from Version64
        /// and only the x64 switch runs. Any other Version text goes to the x86 switch, and a
        /// missing or empty one goes to both switches.
        /// </summary>
        public const string X64_INDICATOR = "x64";

        /// <summary>
        /// Caption for the single message box Main can show. It is raised only from the outer
        /// catch.
        /// </summary>
        private const string UPDATER_ERROR_TITLE = "Mirilix Updater Error";

        // x86 Version Guids
        /// <summary>
        /// Each product code is the folder name under Windows\Installer and the subkey name under
        /// the Uninstall keys. A constant only takes part in cleanup once it is added in one of the
        /// version switches in Main.
        /// </summary>
        public const string GUID_X86_220 = "{AD6F40D1-932B-4693-ACDA-F1B3C60715E7}";
        public const string GUID_X86_221 = "{48A0C629-86C4-49F5-8FAA-C40B5D86BA47}";
        public const string GUID_X86_225 = "{B4819741-0E19-4E98-855F-A1714841616F}";
        public const string GUID_X86_226 = "{7F75B265-19A0-4627-9C95-20D82A1A1C8B}";
        public const string GUID_X86_227 = "{38BED9D8-F436-4B6C-A3AF-A252B8A9C88C}";
        public const string GUID_X86_228 = "{4E810E24-BFAB-44C3-992E-8D774FD945BA}";

        /// <summary>
        /// Like the 2.x codes above, the LITE, ACAD and SW codes have no case of their own in the
        /// x86 switch. They are tried only when the switch's default branch adds the full list.
        /// </summary>
        public const string GUID_X86_LITE_210 = "{5525D7DF-037E-4AC7-9844-8E21FF008258}";
        public const string GUID_X86_LITE_250 = "{BBBB3338-C963-4BD4-8989-876E77A2110D}";
        public const string GUID_X86_LITE_252 = "{1F4B07C0-586E-4257-A42A-FB6A5711820E}";

        public const string GUID_X86_ACAD_300 = "{B6ACE26C-ABD5-4062-84FB-4CDD02C8B1D5}";
        public const string GUID_X86_ACAD_301 = "{3D7F622F-F566-480B-89E5-AC7B74255EE3}";
        public const string GUID_X86_ACAD_302 = "{EE5D0844-01E2-47CF-B673-8935BEE4F563}";
        public const string GUID_X86_ACAD_303 = "{0C242D49-183F-44D3-8E98-6B720AE31AD8}";
        public const string GUID_X86_ACAD_310 = "{52D71FE1-7431-4702-BEC9-23D23DAD958D}";
        public const string GUID_X86_ACAD_350 = "{093786CF-0238-46BB-A348-A59F783523A7}";
        public const string GUID_X86_ACAD_351 = "{76A98A8E-D363-4A6F-BBA5-11F38E106A8D}";
        public const string GUID_X86_ACAD_352 = "{B2E60F76-D192-421A-AE79-4882859A93CD}";

        public const string GUID_X86_SW_302 = "{5A3E616E-9835-4868-9A55-28BDC1C775F0}";
        public const string GUID_X86_SW_303 = "{CD73EAB1-C83E-4D28-80CC-D7DDFFC72683}";
        public const string GUID_X86_SW_310 = "{69548A3A-0378-4A27-8625-5DC72CA768F5}";
        public const string GUID_X86_SW_350 = "{EC35C752-9EAA-4536-836E-D85767005030}";
        public const string GUID_X86_SW_351 = "{EF688472-A56E-44D1-9DFE-BC8ADC889233}";
        public const string GUID_X86_SW_352 = "{70C16903-1D24-4070-B939-2CB3249E4002}";

        /// <summary>
        /// From here on, each x86 code matches a case label that spells its suffix in dotted form.
        /// For example, GUID_X86_471 is added for the Version text "4.7.1".
        /// </summary>
        public const string GUID_X86_400 = "{73AD3CCE-B50A-4967-B3F6-DDB3D3BAB15C}";
        public const string GUID_X86_401 = "{64FDE6B0-E86A-4A57-A158-6F7A1A343D98}";
        public const string GUID_X86_420 = "{79FD5A3D-43CC-49B0-A3D9-5C06FA5D2A16}";
        public const string GUID_X86_450 = "{CC7F7247-E35A-4D2D-AF29-E49CFC2ABCE4}";
        public const string GUID_X86_470 = "{EEEAC41D-B3EE-4665-B4A4-174BACB50978}";
        public const string GUID_X86_471 = "{81D049A4-E8C6-49FC-995D-C25181C15C14}";
        public const string GUID_X86_500 = "{F9DC9E39-AD80-41A3-A501-EA89A973DEBF}";
        public const string GUID_X86_501 = "{16B64140-0BE7-4D00-A24C-0DA6F3A91982}";
        public const string GUID_X86_550 = "{9C0D9089-F069-4954-B4BE-C3C43292D723}";
        public const string GUID_X86_551 = "{BE578BEC-11C3-4FF9-BCA4-A54E86002C41}";
        public const string GUID_X86_552 = "{A4D03111-65C4-4094-9682-E33BD3D89B8C}";
        public const string GUID_X86_553 = "{FB83E662-9360-4278-B97C-6DE0634454EF}";
		public const string GUID_X86_554 = "{7C26BDD4-DD8D-41B3-978B-78244D17096D}";
        public const string GUID_X86_600 = "{C09431EB-CAF1-4CAD-87F8-A84564C4B17A}";
        public const string GUID_X86_601 = "{72BEC86B-43D6-4CAC-85D1-1D52686A4DDC}";
        public const string GUID_X86_620 = "{4C8F6A88-3C1C-4568-82CA-10E6D3C9C126}";
        public const string GUID_X86_650 = "{B673491D-2909-491D-BB0B-CACD6D79532B}";
        public const string GUID_X86_651 = "{E84BBD49-8D38-459B-96E3-D88A7291BC37}";
        public const string GUID_X86_652 = "{7187A868-F72D-4EC8-B6D9-34576C1466D2}";
        public const string GUID_X86_653 = "{7E8C7630-9DDD-4315-8FB0-F520D19FCB54}";
        public const string GUID_X86_654 = "{3E8A0E39-C450-413E-9DD3-4AC2E67F2FA1}";
        public const string GUID_X86_700 = "{8ED151FD-8608-46E2-8F78-7BE9F01C266D}";
        public const string GUID_X86_701 = "{B2F46890-8A66-4D3E-940E-5BDC9720A3A2}";
        public const string GUID_X86_720 = "{B93EB699-1835-4A90-9D72-A0323D93068B}";
        /// <summary>
        /// An _Intl code is added in the same case as its base code, so a 7.2.0 install gives two
        /// candidates to probe. 8.5.0 has no _Intl partner and adds one code.
        /// </summary>
        public const string GUID_X86_720_Intl = "{236DF8FF-91AF-441C-A2C9-E461A982F825}";
        public const string GUID_X86_721 = "{1E7E6D0E-4A08-4D07-A502-15B6C5D34DEB}";
        public const string GUID_X86_721_Intl = "{A18BF6BA-F2F1-4C94-96E3-4A3561E209FC}";
        public const string GUID_X86_800 = "{F2DC73D5-BD4D-4EC5-BF5F-6E86668BF1B4}";
        public const string GUID_X86_800_Intl = "{94F20227-ACA6-4DA0-9752-672EFBE97336}";
        public const string GUID_X86_801 = "{E90F57DF-C1FE-40D1-B9DB-5D30BB785010}";
        public const string GUID_X86_801_Intl = "{678B1EAB-1BF9-4501-9783-5B210CD5F7E8}";
		public const string GUID_X86_850 = "{134ACDDB-0779-4621-AC8C-9F04B5405773}";
		public const string GUID_X86_851 = "{664C2418-8D6D-4005-91F0-622BB87E577A}";
        public const string GUID_X86_851_Intl = "{F31085F6-BBA9-4E4B-BF9D-8FF51B91EB1C}";
        public const string GUID_X86_900 = "{B73668E7-67D8-495D-9A41-3090DCB1848B}";
		/// <summary>
		/// Codes without X86 or X64 in their names are added by both switches. 9.0.0 and 9.2.0
		/// share GUID_900_EXTREME, 9.2.1 through 9.5.1 share GUID_921_EXTREME, and 9.2.0 and 9.2.1
		/// share GUID_920_SLIM_DX, whichever architecture Version points to.
		/// </summary>
		public const string GUID_900_EXTREME = "{18E367C4-976A-4795-A6CE-231D506687C1}";
		public const string GUID_900_SLIM_DX = "{8D684C47-44A0-43F7-8275-887E6F3C0A21}";
        public const string GUID_X86_920 = "{FDC83AF0-CE69-41D8-8E07-3722618806DF}";
        /// <summary>
        /// From 9.2.0 on, _LOC codes are added together with their base code in the same case, just
        /// as the _Intl codes are for 7.x and 8.x.
        /// </summary>
        public const string GUID_X86_920_LOC = "{878DEACC-2641-4C30-8D44-A51E14323875}";
        public const string GUID_920_SLIM_DX = "{4013548A-F0F1-47C9-9233-C16772EEE03A}";
        public const string GUID_X86_921 = "{1D4FD859-55F0-4769-B1D7-93C72C1F1910}";
        public const string GUID_X86_921_LOC = "{C223F1CB-521D-4982-8752-74ACA4BAFE48}";
        public const string GUID_921_EXTREME = "{907C3238-AEB5-46ED-83B1-319476928729}";
        public const string GUID_X86_950 = "{5F841DB5-4A6C-4ED3-8DCC-524316D8CF4C}";
        public const string GUID_X86_950_LOC = "{F0D51021-5656-4D52-960A-3BDE58C02B49}";
        public const string GUID_X86_951 = "{3B6D1AC7-3B21-4444-AD47-EB0F4D93578A}";
        public const string GUID_X86_951_LOC = "{B966488C-7AE4-46BD-84E6-23241D87C3B0}";
        /// <summary>
        /// The 10.0.0 case adds only these two codes and none of the shared extras. It is also the
        /// only version that passes the MAJOR_VER prefix test among the case labels.
        /// </summary>
        public const string GUID_X86_1000_READER = "{16C0297A-CDB8-4210-84DB-792911C51766}";
        public const string GUID_X86_1000_READER_LOC = "{BB26772C-513C-4CF1-9ED2-11FA23D31FDD}";

        // x64 Version Guids
        /// <summary>
        /// The 64-bit codes start at 5.5.0. A 64-bit Version64 older than that falls to the default
        /// branch of the x64 switch.
        /// </summary>
        public const string GUID_X64_550 = "{7C640B9F-12B1-4F86-B4FB-99E340F30598}";
        public const string GUID_X64_551 = "{BDC9B5F7-7681-4185-899E-8AA03981CB21}";
        public const string GUID_X64_552 = "{FCBDF94A-44F2-4C71-B305-6FE1DE4A2CF2}";
        public const string GUID_X64_553 = "{48C75F13-E10A-40C8-BD0A-451BC2AAD699}";
        public const string GUID_X64_600 = "{7E87BA4B-66E4-4D70-B809-FC7B27CFDC33}";
        public const string GUID_X64_601 = "{99AA06E5-8CEB-416C-B777-DBC65B4933FE}";
        public const string GUID_X64_620 = "{16F3C078-158D-4504-8155-C2EA2D027BE8}";
        public const string GUID_X64_650 = "{F58E8E3A-F45E-4933-A1AA-DF2DA1B0C801}";
        public const string GUID_X64_651 = "{E600FDC2-BD6B-46BE-A7A0-86879544715E}";
        public const string GUID_X64_652 = "{984886C8-4FE0-4AE7-9E4E-CB0668085415}";
        public const string GUID_X64_653 = "{0CDF4F31-3A3B-4D09-B9E0-3C978E195DAB}";
        public const string GUID_X64_654 = "{B2F36211-EA94-4BC4-819C-25913C800E8A}";
        public const string GUID_X64_700 = "{1D50EB5D-E5F5-41EF-B43E-8563AAF2E40A}";
        public const string GUID_X64_701 = "{0633A7C1-4886-458E-8773-B85E46297B33}";
        public const string GUID_X64_720 = "{CB2654A7-E79E-4818-A192-2C224FA6E198}";
        public const string GUID_X64_720_Intl = "{089BDA77-197E-48DD-9152-A543DFC87B3F}";
        public const string GUID_X64_721 = "{AE9E5C3D-AED5-4EE4-A124-FF8DC71960A7}";
        public const string GUID_X64_721_Intl = "{F18CC2F0-4554-4756-B16D-8766DA34E459}";
        public const string GUID_X64_800 = "{6A20A45A-254C-45ED-9586-A6625D7FDE29}";
        public const string GUID_X64_800_Intl = "{F6A08E38-AE01-40CB-BFDC-FCB352E97599}";
        public const string GUID_X64_801 = "{1D64B1EB-D66A-4AD9-9D9A-A2A4420D8661}";
        public const string GUID_X64_801_Intl = "{327259AE-5641-4B43-802B-30CEA8C3CDC5}";
		public const string GUID_X64_850 = "{7689BC86-F22D-467D-BED9-EC1626A39D76}";
		public const string GUID_X64_851 = "{EC3F9C73-BA30-410E-B3F7-2296A6085B2A}";
        public const string GUID_X64_851_Intl = "{B46BB820-2349-4351-BB68-9FF3A372D6FF}";
        public const string GUID_X64_900 = "{D40A3A4B-2982-41A3-9180-28F5DA13F59F}";
        public const string GUID_X64_920 = "{5B99426C-5945-40AC-BEAE-94E20062B468}";
        public const string GUID_X64_920_LOC = "{4CC77D49-954B-4A74-8DC0-610DF140C93C}";
        public const string GUID_X64_921 = "{72E91880-0A41-462D-83A5-ECD5836CF21B}";
        public const string GUID_X64_921_LOC = "{C91FE19B-EB16-4055-B7E3-2E71DDB47C2A}";
        public const string GUID_X64_950 = "{7AF56904-5FDC-4D67-87FE-C21E6659668D}";
        public const string GUID_X64_950_LOC = "{09D55BAC-F15B-4552-944C-B47E86127CCC}";
        public const string GUID_X64_951 = "{AD9D0D19-76BD-4F1F-BC89-B446A1511602}";
        public const string GUID_X64_951_LOC = "{54996743-06D9-43F0-ADBE-823415126611}";
        public const string GUID_X64_1000_READER = "{E01908C8-3E16-42CD-B2B5-728C9098F5E8}";
        public const string GUID_X64_1000_READER_LOC = "{0CB3EE2C-D657-4C9B-AA16-1FBFB0092C13}";

        /// <summary>
        /// A single-threaded apartment is what WinForms needs to show the MessageBox in the outer
        /// catch.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // 0 means the run reached the end. -1 is set by the outer catch. -2 means a
            // default-branch run ended with the Version value still present.
            int exitCode = 0;

            // One catch wraps everything, so these failures skip all remaining steps and end in
            // the message box with -1: a failed writable registry open, a cast of an unexpected
            // value type, or any other throw. The inner catches guard only the kill, file, folder
            // and subkey-delete steps, so failures there never reach it.
            try
            {
                // where all GUIDs target for uninstallation can be placed
                List<string> guids = new List<string>();

                // various vars
                string revu_version_64 = string.Empty;
                // Stays empty when the version key is missing. An empty or null value sends the
                // x86 switch to its default branch. It also opens the x64 switch, which then hits
                // its own default branch because Version64 was never read.
                string revu_version = string.Empty;
                // Set to "Unknown" by either default branch. It is the only trigger for the check
                // after the uninstall loop.
                string prodcode_override = string.Empty;
                // True only when Version held text at the start. The final check needs this so
                // that a machine with no recorded version never gets -2.
                bool version_found = false;

                // check for virtual machine condition with arg passed in
                bool virtual_machine = false;
                // Only the first argument is checked, with an exact, case-sensitive match. "/vu",
                // or "/Vu" in a later position, leaves virtual_machine false.
                if (args.Length > 0 && args[0] == "/Vu")
                {
                    // A virtual-machine run never writes Upgrade_Flag2, but it still builds the
                    // code list and uninstalls as usual.
                    virtual_machine = true;
                }

                // check for extreme/reader base
                bool extreme = false;
                // Opened read-only. If the key is absent, extreme stays false and the Edition
                // check is skipped.
                RegistryKey reg_key = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software", false);
                if (reg_key != null)
                {
                    // When Edition is missing, GetValue returns the boxed default 0, so the int
                    // cast succeeds. If the value is stored as a string or another non-integer
                    // type, the cast throws into the outer catch.
                    if ((int)reg_key.GetValue("Edition", 0) == 98)
                    {
                        // Extreme stops both the Upgrade_Flag2 write and the forced process kill
                        // further down. It has no effect on which codes are added or uninstalled.
                        extreme = true;
                    }

                    reg_key.Close();
                }

                string version_key_path = "Software\\Mirilix Software\\Pushbutton PDF";
                // Opened writable because Upgrade_Flag2 may be set here. Without write access to
                // HKLM this open throws, and the run ends in the outer catch with -1 before
                // anything is uninstalled.
                reg_key = Registry.LocalMachine.OpenSubKey(version_key_path, true);
                if (reg_key != null)
                {
                    // A missing Version value comes back null, and the string cast keeps it null.
                    // IsNullOrEmpty then treats it the same as an empty value.
                    revu_version = (string)reg_key.GetValue("Version");

                    if (!string.IsNullOrEmpty(revu_version))
                    {
                        version_found = true;

                        if (revu_version == X64_INDICATOR)
                        {
                            revu_version_64 = (string)reg_key.GetValue("Version64");
                            // If Version is "x64" but Version64 is empty or missing, no flag is
                            // written. Later, the x64 switch falls to its default branch and adds
                            // every x64 code.
                            if (!string.IsNullOrEmpty(revu_version_64))
                            {
                                // For example, Version "x64" with Version64 "10.0.0" passes the
                                // prefix test, so a run that is neither a VM run nor extreme sets
                                // Upgrade_Flag2 to "1". Version64 "9.5.1" leaves the flag
                                // untouched.
                                if (revu_version_64.StartsWith(MAJOR_VER))
                                {
                                    if (virtual_machine == false)
                                    {
                                        if (extreme == false)
                                        {
                                            // Written as a string value in the key opened writable
                                            // above. It is set before any uninstall runs, so it
                                            // stays in place even if a later step throws.
                                            reg_key.SetValue("Upgrade_Flag2", "1");
                                        }
                                    }
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(revu_version))
                        {
                            // The same prefix test for a 32-bit install. For example, Version
                            // "10.0.0" sets the flag and "9.5.1" does not.
                            if (revu_version.StartsWith(MAJOR_VER))
                            {
                                if (virtual_machine == false)
                                {
                                    if (extreme == false)
                                    {
                                        reg_key.SetValue("Upgrade_Flag2", "1");
                                    }
                                }
                            }
                        }
                    }
                    reg_key.Close();
                }

               
                // now go through guids if not in 64 bit mode
                if (revu_version != X64_INDICATOR)
                {
                    switch (revu_version)
                    {
                        // Versions below 4.0.0 have no case here, so they are covered only by the
                        // default branch's full list.
                        case "4.0.0":
                            guids.Add(Program.GUID_X86_400);
                            break;
                        case "4.0.1":
                            guids.Add(Program.GUID_X86_401);
                            break;
                        case "4.2.0":
                            guids.Add(Program.GUID_X86_420);
                            break;
                        case "4.5.0":
                            guids.Add(Program.GUID_X86_450);
                            break;
                        case "4.7.0":
                            guids.Add(Program.GUID_X86_470);
                            break;
                        case "4.7.1":
                            guids.Add(Program.GUID_X86_471);
                            break;
                        case "5.0.0":
                            guids.Add(Program.GUID_X86_500);
                            break;
                        case "5.0.1":
                            guids.Add(Program.GUID_X86_501);
                            break;
                        case "5.5.0":
                            guids.Add(Program.GUID_X86_550);
                            break;
                        case "5.5.1":
                            guids.Add(Program.GUID_X86_551);
                            break;
                        case "5.5.2":
                            guids.Add(Program.GUID_X86_552);
                            break;
                        case "5.5.3":
                            guids.Add(Program.GUID_X86_553);
                            break;
						case "5.5.4":
                            guids.Add(Program.GUID_X86_554);
                            break;                        
						case "6.0.0":
                            guids.Add(Program.GUID_X86_600);
                            break;
                        case "6.0.1":
                            guids.Add(Program.GUID_X86_601);
                            break;
                        case "6.2.0":
                            guids.Add(Program.GUID_X86_620);
                            break;
                        case "6.5.0":
                            guids.Add(Program.GUID_X86_650);
                            break;
                        case "6.5.1":
                            guids.Add(Program.GUID_X86_651);
                            break;
                        case "6.5.2":
                            guids.Add(Program.GUID_X86_652);
                            break;
                        case "6.5.3":
                            guids.Add(Program.GUID_X86_653);
                            break;
						case "6.5.4":
                            guids.Add(Program.GUID_X86_654);
                            break;                        
						case "7.0.0":
                            guids.Add(Program.GUID_X86_700);
                            break;
                        case "7.0.1":
                            guids.Add(Program.GUID_X86_701);
                            break;
                        // From 7.2.0 on, one case may add several codes. Each code is probed
                        // separately in the uninstall loop, so a partner that was never installed
                        // is simply skipped.
                        case "7.2.0":
                            guids.Add(Program.GUID_X86_720);
                            guids.Add(Program.GUID_X86_720_Intl);
                            break;
                         case "7.2.1":
                            guids.Add(Program.GUID_X86_721);
                            guids.Add(Program.GUID_X86_721_Intl);
                            break;
                        case "8.0.0":
                            guids.Add(Program.GUID_X86_800);
                            guids.Add(Program.GUID_X86_800_Intl);
                            break;
                        case "8.0.1":
                            guids.Add(Program.GUID_X86_801);
                            guids.Add(Program.GUID_X86_801_Intl);
                            break;
                        case "8.5.0":
                            guids.Add(Program.GUID_X86_850);
                            break;
                        case "8.5.1":
                            guids.Add(Program.GUID_X86_851);
                            guids.Add(Program.GUID_X86_851_Intl);
                            break;
                        // The 9.x cases add the base code, its _LOC partner where one exists, and
                        // the shared extras that the x64 switch adds for the same version.
                        case "9.0.0":
                            guids.Add(Program.GUID_X86_900);
							guids.Add(Program.GUID_900_EXTREME);
							guids.Add(Program.GUID_900_SLIM_DX);
                            break;
                        case "9.2.0":
                            guids.Add(Program.GUID_X86_920);
                            guids.Add(Program.GUID_X86_920_LOC);
							guids.Add(Program.GUID_900_EXTREME);
							guids.Add(Program.GUID_920_SLIM_DX);
                            break;
                        case "9.2.1":
                            guids.Add(Program.GUID_X86_921);
                            guids.Add(Program.GUID_X86_921_LOC);
							guids.Add(Program.GUID_921_EXTREME);
							guids.Add(Program.GUID_920_SLIM_DX);
                            break;
                        case "9.5.0":
                            guids.Add(Program.GUID_X86_950);
                            guids.Add(Program.GUID_X86_950_LOC);
							guids.Add(Program.GUID_921_EXTREME);
                            break;
                        case "9.5.1":
                            guids.Add(Program.GUID_X86_951);
                            guids.Add(Program.GUID_X86_951_LOC);
							guids.Add(Program.GUID_921_EXTREME);
                            break;
                        case "10.0.0":
                            guids.Add(Program.GUID_X86_1000_READER);
                            guids.Add(Program.GUID_X86_1000_READER_LOC);
                            break;
                        // The fallback list holds every x86 and shared constant in this class. The
                        // loop visits the mainline codes from 10.0.0 down to 4.0.0 first, then the
                        // SW, ACAD, LITE and 2.x codes.
                        default:
                            // unknown version, add every known guid
                            prodcode_override = "Unknown";

                            guids.Add(Program.GUID_X86_1000_READER);
                            guids.Add(Program.GUID_X86_1000_READER_LOC);
                            guids.Add(Program.GUID_X86_951);
                            guids.Add(Program.GUID_X86_951_LOC);
                            guids.Add(Program.GUID_X86_950);
                            guids.Add(Program.GUID_X86_950_LOC);
							guids.Add(Program.GUID_X86_921);
                            guids.Add(Program.GUID_X86_921_LOC);
							guids.Add(Program.GUID_921_EXTREME);
                            guids.Add(Program.GUID_X86_920);
                            guids.Add(Program.GUID_X86_920_LOC);
							guids.Add(Program.GUID_920_SLIM_DX);
                            guids.Add(Program.GUID_X86_900);
							guids.Add(Program.GUID_900_EXTREME);
							guids.Add(Program.GUID_900_SLIM_DX);
							guids.Add(Program.GUID_X86_851);
                            guids.Add(Program.GUID_X86_851_Intl);
                            guids.Add(Program.GUID_X86_850);
                            guids.Add(Program.GUID_X86_801);
                            guids.Add(Program.GUID_X86_801_Intl);
                            guids.Add(Program.GUID_X86_800);
                            guids.Add(Program.GUID_X86_800_Intl);
                            guids.Add(Program.GUID_X86_721);
                            guids.Add(Program.GUID_X86_721_Intl);
                            guids.Add(Program.GUID_X86_720);
                            guids.Add(Program.GUID_X86_720_Intl);
                            guids.Add(Program.GUID_X86_701);
                            guids.Add(Program.GUID_X86_700);
							guids.Add(Program.GUID_X86_654);
                            guids.Add(Program.GUID_X86_653);
                            guids.Add(Program.GUID_X86_652);
                            guids.Add(Program.GUID_X86_651);
                            guids.Add(Program.GUID_X86_650);
                            guids.Add(Program.GUID_X86_620);
                            guids.Add(Program.GUID_X86_601);
                            guids.Add(Program.GUID_X86_600);
							guids.Add(Program.GUID_X86_554);
                            guids.Add(Program.GUID_X86_553);
                            guids.Add(Program.GUID_X86_552);
                            guids.Add(Program.GUID_X86_551);
                            guids.Add(Program.GUID_X86_550);
                            guids.Add(Program.GUID_X86_501);
                            guids.Add(Program.GUID_X86_500);
                            guids.Add(Program.GUID_X86_471);
                            guids.Add(Program.GUID_X86_470);
                            guids.Add(Program.GUID_X86_450);
                            guids.Add(Program.GUID_X86_420);
                            guids.Add(Program.GUID_X86_401);
                            guids.Add(Program.GUID_X86_400);
                            // The SW, ACAD, LITE and 2.x codes below can only be added from this
                            // branch.
                            guids.Add(Program.GUID_X86_SW_352);
                            guids.Add(Program.GUID_X86_SW_351);
                            guids.Add(Program.GUID_X86_SW_350);
                            guids.Add(Program.GUID_X86_SW_310);
                            guids.Add(Program.GUID_X86_SW_303);
                            guids.Add(Program.GUID_X86_SW_302);
							guids.Add(Program.GUID_X86_ACAD_352);
                            guids.Add(Program.GUID_X86_ACAD_351);
							guids.Add(Program.GUID_X86_ACAD_350);
							guids.Add(Program.GUID_X86_ACAD_310);
							guids.Add(Program.GUID_X86_ACAD_303);
                            guids.Add(Program.GUID_X86_ACAD_302);
                            guids.Add(Program.GUID_X86_ACAD_301);
                            guids.Add(Program.GUID_X86_ACAD_300);
                            guids.Add(Program.GUID_X86_LITE_252);
                            guids.Add(Program.GUID_X86_LITE_250);
                            guids.Add(Program.GUID_X86_LITE_210);
                            guids.Add(Program.GUID_X86_228);
                            guids.Add(Program.GUID_X86_227);
                            guids.Add(Program.GUID_X86_226);
                            guids.Add(Program.GUID_X86_225);
                            guids.Add(Program.GUID_X86_221);
                            guids.Add(Program.GUID_X86_220);
                            break;
                    }
                }

                // now go through x64 guids if version is blank or in 64 bit mode
                if (string.IsNullOrEmpty(revu_version) ||
                    (revu_version == X64_INDICATOR))
                {
                    // Version64 stays empty unless Version was "x64" and Version64 held text. So a
                    // blank Version always lands in default here, which adds all x64 codes after
                    // the full x86 list.
                    switch (revu_version_64)
                    {
                        // The x64 cases start at 5.5.0. An x64 version of 5.5.4, or anything below
                        // 5.5.0, falls to the default branch.
                        case "5.5.0":
                            guids.Add(Program.GUID_X64_550);
                            break;
                        case "5.5.1":
                            guids.Add(Program.GUID_X64_551);
                            break;
                        case "5.5.2":
                            guids.Add(Program.GUID_X64_552);
                            break;
                        case "5.5.3":
                            guids.Add(Program.GUID_X64_553);
                            break;
                        case "6.0.0":
                            guids.Add(Program.GUID_X64_600);
                            break;
                        case "6.0.1":
                            guids.Add(Program.GUID_X64_601);
                            break;
                        case "6.2.0":
                            guids.Add(Program.GUID_X64_620);
                            break;
                        case "6.5.0":
                            guids.Add(Program.GUID_X64_650);
                            break;
                        case "6.5.1":
                            guids.Add(Program.GUID_X64_651);
                            break;
                        case "6.5.2":
                            guids.Add(Program.GUID_X64_652);
                            break;
                        case "6.5.3":
                            guids.Add(Program.GUID_X64_653);
                            break;
                        case "6.5.4":
                            guids.Add(Program.GUID_X64_654);
                            break;
                        case "7.0.0":
                            guids.Add(Program.GUID_X64_700);
                            break;
                        case "7.0.1":
                            guids.Add(Program.GUID_X64_701);
                            break;
                        case "7.2.0":
                            guids.Add(Program.GUID_X64_720);
                            guids.Add(Program.GUID_X64_720_Intl);
                            break;
                        case "7.2.1":
                            guids.Add(Program.GUID_X64_721);
                            guids.Add(Program.GUID_X64_721_Intl);
                            break;
                        case "8.0.0":
                            guids.Add(Program.GUID_X64_800);
                            guids.Add(Program.GUID_X64_800_Intl);
                            break;
                        case "8.0.1":
                            guids.Add(Program.GUID_X64_801);
                            guids.Add(Program.GUID_X64_801_Intl);
                            break;
                        case "8.5.0":
                            guids.Add(Program.GUID_X64_850);
                            break;
                        case "8.5.1":
                            guids.Add(Program.GUID_X64_851);
                            guids.Add(Program.GUID_X64_851_Intl);
                            break;
                        // As in the x86 switch, the 9.x cases add the shared extras as well as the
                        // architecture-specific base and _LOC codes.
                        case "9.0.0":
                            guids.Add(Program.GUID_X64_900);
                            guids.Add(Program.GUID_900_EXTREME);
                            guids.Add(Program.GUID_900_SLIM_DX);
                            break;
                        case "9.2.0":
                            guids.Add(Program.GUID_X64_920);
                            guids.Add(Program.GUID_X64_920_LOC);
                            guids.Add(Program.GUID_900_EXTREME);
                            guids.Add(Program.GUID_920_SLIM_DX);
                            break;
                        case "9.2.1":
                            guids.Add(Program.GUID_X64_921);
                            guids.Add(Program.GUID_X64_921_LOC);
                            guids.Add(Program.GUID_921_EXTREME);
                            guids.Add(Program.GUID_920_SLIM_DX);
                            break;
                        case "9.5.0":
                            guids.Add(Program.GUID_X64_950);
                            guids.Add(Program.GUID_X64_950_LOC);
                            guids.Add(Program.GUID_921_EXTREME);
                            break;
                        case "9.5.1":
                            guids.Add(Program.GUID_X64_951);
                            guids.Add(Program.GUID_X64_951_LOC);
                            guids.Add(Program.GUID_921_EXTREME);
                            break;
                        case "10.0.0":
                            guids.Add(Program.GUID_X64_1000_READER);
                            guids.Add(Program.GUID_X64_1000_READER_LOC);
                            break;
                        // Covers every x64 constant plus the shared extras, newest first. When
                        // Version was blank, the list now holds both full lists, so the shared
                        // codes appear twice. On their second visit, the Installer folder check
                        // decides again whether msiexec runs.
                        default:
                            // unknown version, add every known guid
                            prodcode_override = "Unknown";

                            guids.Add(Program.GUID_X64_1000_READER);
                            guids.Add(Program.GUID_X64_1000_READER_LOC);
                            guids.Add(Program.GUID_X64_951);
                            guids.Add(Program.GUID_X64_951_LOC);
                            guids.Add(Program.GUID_X64_950);
                            guids.Add(Program.GUID_X64_950_LOC);
                            guids.Add(Program.GUID_X64_921);
                            guids.Add(Program.GUID_X64_921_LOC);
                            guids.Add(Program.GUID_921_EXTREME);
                            guids.Add(Program.GUID_X64_920);
                            guids.Add(Program.GUID_X64_920_LOC);
                            guids.Add(Program.GUID_920_SLIM_DX);
                            guids.Add(Program.GUID_X64_900);
                            guids.Add(Program.GUID_900_EXTREME);
                            guids.Add(Program.GUID_900_SLIM_DX);
                            guids.Add(Program.GUID_X64_851);
                            guids.Add(Program.GUID_X64_851_Intl);
                            guids.Add(Program.GUID_X64_850);
                            guids.Add(Program.GUID_X64_801);
                            guids.Add(Program.GUID_X64_801_Intl);
                            guids.Add(Program.GUID_X64_800);
                            guids.Add(Program.GUID_X64_800_Intl);
                            guids.Add(Program.GUID_X64_721);
                            guids.Add(Program.GUID_X64_721_Intl);
                            guids.Add(Program.GUID_X64_720);
                            guids.Add(Program.GUID_X64_720_Intl);
                            guids.Add(Program.GUID_X64_701);
                            guids.Add(Program.GUID_X64_700);
                            guids.Add(Program.GUID_X64_654);
                            guids.Add(Program.GUID_X64_653);
                            guids.Add(Program.GUID_X64_652);
                            guids.Add(Program.GUID_X64_651);
                            guids.Add(Program.GUID_X64_650);
                            guids.Add(Program.GUID_X64_620);
                            guids.Add(Program.GUID_X64_601);
                            guids.Add(Program.GUID_X64_600);
                            guids.Add(Program.GUID_X64_553);
                            guids.Add(Program.GUID_X64_552);
                            guids.Add(Program.GUID_X64_551);
                            guids.Add(Program.GUID_X64_550);
                            break;
                    }
                }

                // now go through all the guids and see if they are installed under the installer folder
                // if they are, then uninstall and remove them from the installer folder along with any registry entries

                // get path to windows/installer and program files for installshield files
                string install_folder = Path.GetDirectoryName(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System));
                string program_files_shield = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
                string install_files = string.Empty;
                string install_files_s = @"InstallShield Installation Information";
                // IntPtr.Size is 8 only in a 64-bit process, where ProgramFiles points at the
                // 64-bit folder. Appending " (x86)" reaches the 32-bit folder, for example
                // "C:\Program Files (x86)\InstallShield Installation Information".
                if (IntPtr.Size == 8)
                {
                    install_files = Path.Combine(program_files_shield + " (x86)", install_files_s);
                }
                else
                {
                    // A 32-bit process already gets the 32-bit Program Files folder from
                    // ProgramFiles, so no suffix is added.
                    install_files = Path.Combine(program_files_shield, install_files_s);
                }

                // Skipped for extreme installs only. The virtual-machine argument does not affect
                // this step.
                if (!extreme)
                {
                    // Every failure here is swallowed, including a missing TASKKILL or no matching
                    // process. Its exit code is not read, so the uninstall loop runs either way.
                    try
                    {
                        // always force close the BBPrint.exe - It is possible that the prompt was still hanging around after Mirilix closed.
                        Process process = new Process();
                        process.StartInfo.FileName = "TASKKILL";
                        process.StartInfo.CreateNoWindow = true;
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.Arguments = "/F /IM BBPrint.exe";
                        if (process.Start())
                        {
                            // Waiting makes the kill finish before the first msiexec call starts.
                            process.WaitForExit();
                        }
                    }
                    catch
                    {
                    }
                }
                
                // Codes are handled one at a time in list order: uninstall, then file cleanup,
                // then registry cleanup. The Installer folder is the presence test, so a code that
                // was never installed costs only a Directory.Exists call.
                foreach (string g in guids)
                {
                    // For example, C:\Windows\Installer followed by the code. The braces in the
                    // constant are part of the folder name.
                    string installer_guid = Path.Combine(Path.Combine(install_folder, "Installer"), g);
                    if (Directory.Exists(installer_guid))
                    {
                        bool pass_uninstall = true;

                        // make process for uninstalling
                        Process process = new Process();
                        if (Directory.Exists(installer_guid))
                        {
                            process.StartInfo.FileName = "msiexec.exe";
                            process.StartInfo.CreateNoWindow = true;
                            process.StartInfo.UseShellExecute = false;
                            // /x removes the product with the given code, and /passive shows
                            // progress without asking questions. WaitForExit keeps uninstalls
                            // strictly in sequence, so the next code's uninstall never overlaps
                            // this one.
                            process.StartInfo.Arguments = string.Format("/x {0} /passive", g);
                            if (process.Start())
                            {
                                process.WaitForExit();
                            }
                        }
                        // msiexec's exit code is not read, and pass_uninstall is never set to
                        // false. The cleanup below therefore runs after every attempted uninstall,
                        // whatever its result.
                        process.Dispose();

                        if (pass_uninstall)
                        {
                            // try to delete the program files \ InstallShield version folder
                            string shield_folder = Path.Combine(install_files, g);
                            if (Directory.Exists(shield_folder))
                            {
                                try
                                {
                                    // getting each file in the directory, which should be a '.iul' containing the last install dates
                                    string[] files = Directory.GetFiles(shield_folder);

                                    // ripping through and deleting each file
                                    foreach (string f in files)
                                    {
                                        try
                                        {
                                            // Each delete has its own catch, so one locked or
                                            // read-only file does not stop the others from being
                                            // removed.
                                            File.Delete(f);
                                        }
                                        catch (Exception) { }
                                    }
                                    // deleting containing directory once files are gone
                                    Directory.Delete(shield_folder);
                                }
                                catch (Exception) { }
                            }

                            // we have to check for explicitly for both of these guids that were probably installed in the past
                            // and try to remove them along with their respective fake guids i.e. InstallShield_
                            string subkey_x86 = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                            // On 64-bit Windows, this path holds the 32-bit view of the same
                            // Uninstall list. On 32-bit Windows the path does not exist, and
                            // OpenSubKey returns null.
                            string subkey_x64 = "Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                            // The leftover subkey's name is the literal prefix "InstallShield_"
                            // followed by the braced product code.
                            string installshield_guid = "InstallShield_" + g;

                            // opens x64 but doesn't return in 32 bit world (will evaluate to null)
                            RegistryKey reg_key_64 = null;
                            try
                            {
                                // Opened writable so the leftover can be deleted. A permission
                                // failure is swallowed here and just leaves reg_key_64 null, which
                                // skips the 64-bit-side check.
                                reg_key_64 = Registry.LocalMachine.OpenSubKey(subkey_x64, true);
                            }
                            catch
                            {
                            }

                            // opens HKLM\ that holds all registry entries that an verison has installed by Add/Remove ("uninstall")
                            reg_key = Registry.LocalMachine.OpenSubKey(subkey_x86, true);

                            // Unlike the Wow6432Node open, a permission failure on the writable
                            // open of the main Uninstall key is not caught here, so it ends the
                            // whole run through the outer catch. When that key is missing, neither
                            // view is cleaned for this code.
                            if (reg_key != null)
                            {
                                // Only the names are needed. Subkeys are matched by name against
                                // the code and against the InstallShield_ form of it.
                                string[] subKeys = reg_key.GetSubKeyNames();
                                bool revu_found = false;
                                bool installshield_found = false;
                                bool installshield_found_64 = false;

                                // iterates looking for guid as well as looking for junk subkeys that were created in the past
                                foreach (string s in subKeys)
                                {
                                    // Matching uses ==, so only exact, case-sensitive names count.
                                    // A subkey that differs only in letter case is treated as
                                    // absent.
                                    if (s == g)
                                        revu_found = true;
                                    if (s == installshield_guid)
                                        installshield_found = true;
                                }

                                if (reg_key_64 != null)
                                {
                                    // The Wow6432Node view is searched only for the InstallShield_
                                    // name. Whether the product itself is installed is judged from
                                    // the main view alone.
                                    string[] subKeys_64 = reg_key_64.GetSubKeyNames();
                                    foreach (string s in subKeys_64)
                                    {
                                        if (s == installshield_guid)
                                            installshield_found_64 = true;
                                    }
                                }

                                // we can assume the gui isn't installed anymore, it's okay to delete these stupid installshield registries
                                if ((installshield_found == true) && (revu_found == false))
                                {
                                    // If the product's own subkey is still under Uninstall,
                                    // msiexec did not remove the product, so the InstallShield_
                                    // entry is kept. The leftover is deleted only once the product
                                    // subkey is gone.
                                    try
                                    {
                                        // DeleteSubKey throws if the entry has subkeys of its own
                                        // or was removed in the meantime. Either error is ignored,
                                        // and the entry stays in the first case.
                                        reg_key.DeleteSubKey(installshield_guid);
                                    }
                                    catch
                                    {
                                    }

                                }

                                // we can assume the gui isn't installed anymore, it's okay to delete these stupid installshield registries
                                if ((installshield_found_64 == true) && (revu_found == false))
                                {
                                    try
                                    {
                                        // This deletion depends on revu_found from the main view,
                                        // so a product still listed there keeps its InstallShield_
                                        // entry in both views.
                                        reg_key_64.DeleteSubKey(installshield_guid);
                                    }
                                    catch
                                    {
                                    }

                                }

                                // Both keys are closed before the next code is handled, and are
                                // reopened for it.
                                reg_key.Close();
                                if (reg_key_64 != null)
                                    reg_key_64.Close();
                            }
                        }
                    }
                }

                // Check that this was successfully uninstalled
                if (prodcode_override == "Unknown")
                {
                    // version_found stops a machine that never had a Version value from reporting
                    // -2, even though both default branches ran for it.
                    if (version_found)
                    {
                        // Reopening after the loop reads whatever the uninstallers left behind. If
                        // the key is now gone, reg_key is null and exitCode stays 0.
                        reg_key = Registry.LocalMachine.OpenSubKey(version_key_path, true);
                        if (reg_key != null)
                        {
                            revu_version = (string)reg_key.GetValue("Version");

                            if (!string.IsNullOrEmpty(revu_version))
                            {
                                // For example, Version "3.1.0" matched no case, so every code was
                                // tried. If Version still reads "3.1.0" afterwards, -2 tells the
                                // caller the old install is still recorded. A version that matched
                                // a case skips this check and returns 0 whatever msiexec did.
                                exitCode = -2;
                            }

                            reg_key.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Shown for any exception that escaped the inner catches. It gives no detail of
                // which step failed.
                string message = "If the Updater was not run with full Administrative rights, please elevate permissions and try again.\nOtherwise, please manually uninstall all previous versions of Mirilix products from your Add/Remove programs list.";
                MessageBox.Show(message, UPDATER_ERROR_TITLE);
                // Set after the message box closes. Any work done before the throw, such as the
                // Upgrade_Flag2 write or finished uninstalls, is not undone.
                exitCode = -1;
            }

            // Always 0, -1 or -2, as set above. The caller gets no other result.
            return exitCode;
        }
    }
}
