/*
 * Lists the kinds of firmware file a package can carry and converts each between its enum member
 * and the lowercase string stored in a manifest's Type element. FromString and ToXmlRepr pair the
 * same constants with the same members, so a type written by FileManifest.WriteTo parses back to
 * that member. IsFpgaFile and UserFacingName only single out members that lack the Engine prefix.
 * Each Engine member falls to their default branch.
 */
namespace FirmwarePackage.ManifestModel
{
    /// <summary>
    /// Explicit values fix each member's integer. An integer cast to FileType outside 0 to 19
    /// matches no switch case, so ToXmlRepr throws for it.
    /// </summary>
    public enum FileType
    {
        ImxRt = 0,
        Fpga_15t = 1,
        Fpga_35t = 2,
        LegacyUntypedFpga = 3,
        MilanModule = 4,
        EngineLinuxMain = 5,
        EngineLinuxBackup = 6,
        EngineFpga1 = 7,
        EngineFpga2 = 8,
        EngineFpga3 = 9,
        EngineFpga4 = 10,
        EngineFpga5 = 11,
        EngineSharc1 = 12, 
        EngineSharc2 = 13,
        EngineSharc3 = 14,
        EngineSharc4 = 15,
        EngineSharc5 = 16,
        EngineXmosMk2 = 17,
        EngineDanteIpCore = 18,
        EngineDanteCapability = 19,
    }

    public static class FileTypeExtensions
    {
        /// <summary>
        /// Each constant is the exact Type text in a manifest and is used by both FromString and
        /// ToXmlRepr. Editing one changes reading and writing together, and manifests that still
        /// carry the old text stop parsing.
        /// </summary>
        const string IMXRT_XML = "imxrt";
        /// <summary>
        /// Plain "fpga" is its own member, LegacyUntypedFpga, and is not an alias for either sized
        /// FPGA type.
        /// </summary>
        const string LEGACY_UNTYPED_FPGA_XML = "fpga";
        const string FPGA_15T_XML = "fpga_15t";
        const string FPGA_35T_XML = "fpga_35t";
        const string MILAN_XML = "milan";
        const string ENGINE_LINUX_MAIN_XML = "linuxmain";
        const string ENGINE_LINUX_BACKUP_XML = "linuxbackup";
        const string ENGINE_FPGA1_XML = "fpga1bitstream";
        const string ENGINE_FPGA2_XML = "fpga2";
        const string ENGINE_FPGA3_XML = "fpga3";
        const string ENGINE_FPGA4_XML = "fpga4";
        const string ENGINE_FPGA5_XML = "fpga5";
        const string ENGINE_SHARC1_XML = "sharc1"; 
        const string ENGINE_SHARC2_XML = "sharc2";
        const string ENGINE_SHARC3_XML = "sharc3";
        const string ENGINE_SHARC4_XML = "sharc4";
        const string ENGINE_SHARC5_XML = "sharc5";
        const string ENGINE_XMOS_MK2 = "xmos_mk2";
        const string ENGINE_DANTE_IPCORE = "dante_ipcore";
        const string ENGINE_DANTE_CAPABILITY = "dante_capability";

        public static FileType FromString(string fileTypeStr)
        {
            // Matching is exact and case-sensitive, unlike PackageTargetExtensions.FromString:
            // "imxrt" returns ImxRt, but "ImxRt" or " imxrt" throws.
            switch (fileTypeStr)
            {
                case IMXRT_XML:
                    return FileType.ImxRt;
                case LEGACY_UNTYPED_FPGA_XML:
                    return FileType.LegacyUntypedFpga;
                case FPGA_15T_XML:
                    return FileType.Fpga_15t;
                case FPGA_35T_XML:
                    return FileType.Fpga_35t;
                case MILAN_XML:
                    return FileType.MilanModule;
                case ENGINE_LINUX_MAIN_XML:
                    return FileType.EngineLinuxMain;
                case ENGINE_LINUX_BACKUP_XML:
                    return FileType.EngineLinuxBackup;
                case ENGINE_FPGA1_XML:
                    return FileType.EngineFpga1;
                case ENGINE_FPGA2_XML:
                    return FileType.EngineFpga2;
                case ENGINE_FPGA3_XML:
                    return FileType.EngineFpga3;
                case ENGINE_FPGA4_XML:
                    return FileType.EngineFpga4;
                case ENGINE_FPGA5_XML:
                    return FileType.EngineFpga5;
                case ENGINE_SHARC1_XML:
                    return FileType.EngineSharc1;
                case ENGINE_SHARC2_XML:
                    return FileType.EngineSharc2;
                case ENGINE_SHARC3_XML:
                    return FileType.EngineSharc3;
                case ENGINE_SHARC4_XML:
                    return FileType.EngineSharc4;
                case ENGINE_SHARC5_XML:
                    return FileType.EngineSharc5;
                case ENGINE_XMOS_MK2:
                    return FileType.EngineXmosMk2;
                case ENGINE_DANTE_IPCORE:
                    return FileType.EngineDanteIpCore;
                case ENGINE_DANTE_CAPABILITY:
                    return FileType.EngineDanteCapability;
                default:
                    // Because FileManifest calls this from its constructor, one unknown string
                    // aborts the whole manifest parse.
                    throw new PackageParseException("Unknown filetype string " + fileTypeStr);
            }
        }

        public static bool IsFpgaFile(this FileType fileType)
        {
            // Only the three non-Engine FPGA members count. EngineFpga1 to EngineFpga5 return
            // false.
            switch (fileType)
            {
                case FileType.LegacyUntypedFpga:
                case FileType.Fpga_15t:
                case FileType.Fpga_35t:
                    return true;
                default:
                    return false;
            }
        }

        public static string ToXmlRepr(this FileType fileType)
        {
            // Mirrors FromString. Both switches must list the same member and string pairs, or a
            // written manifest will not read back.
            switch (fileType)
            {
                case FileType.ImxRt:
                    return IMXRT_XML;
                case FileType.LegacyUntypedFpga:
                    return LEGACY_UNTYPED_FPGA_XML;
                case FileType.Fpga_15t:
                    return FPGA_15T_XML;
                case FileType.Fpga_35t:
                    return FPGA_35T_XML;
                case FileType.MilanModule:
                    return MILAN_XML;
                case FileType.EngineLinuxMain:
                    return ENGINE_LINUX_MAIN_XML;
                case FileType.EngineLinuxBackup:
                    return ENGINE_LINUX_BACKUP_XML;
                case FileType.EngineFpga1:
                    return ENGINE_FPGA1_XML;
                case FileType.EngineFpga2:
                    return ENGINE_FPGA2_XML;
                case FileType.EngineFpga3:
                    return ENGINE_FPGA3_XML;
                case FileType.EngineFpga4:
                    return ENGINE_FPGA4_XML;
                case FileType.EngineFpga5:
                    return ENGINE_FPGA5_XML;
                case FileType.EngineSharc1:
                    return ENGINE_SHARC1_XML;
                case FileType.EngineSharc2:
                    return ENGINE_SHARC2_XML;
                case FileType.EngineSharc3:
                    return ENGINE_SHARC3_XML;
                case FileType.EngineSharc4:
                    return ENGINE_SHARC4_XML;
                case FileType.EngineSharc5:
                    return ENGINE_SHARC5_XML;
                case FileType.EngineXmosMk2:
                    return ENGINE_XMOS_MK2;
                case FileType.EngineDanteIpCore:
                    return ENGINE_DANTE_IPCORE;
                case FileType.EngineDanteCapability:
                    return ENGINE_DANTE_CAPABILITY;
            }
            // Reached only for an integer cast to FileType that names no member, because every
            // named member returns above.
            throw new ArgumentException();
        }

        public static string UserFacingName(this FileType fileType)
        {
            // Labels only ImxRt, the three non-Engine FPGA members and MilanModule. Every Engine
            // member and any unnamed value returns "Unknown".
            switch (fileType)
            {
                case FileType.ImxRt:
                    return "MCU";
                case FileType.Fpga_15t:
                case FileType.Fpga_35t:
                case FileType.LegacyUntypedFpga:
                    return "FPGA";
                case FileType.MilanModule:
                    return "Milan";
                default:
                    return "Unknown";
            }
        }
    }
}
