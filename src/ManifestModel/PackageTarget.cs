/*
 * Converts the package's hardware target between its enum member and the string in a manifest's
 * Target element. Reading ignores case, but writing emits the lowercase constant.
 */
namespace FirmwarePackage.ManifestModel
{
    public enum PackageTarget
    {
        DmiAvb = 0,
        BabysharkP16380 = 1,
    }

    public static class PackageTargetExtensions
    {
        const string DMI_AVB_XML = "dmiavb";
        const string BABYSHARK_P16380_XML = "p16380";

        /// <summary>
        /// Matches after ToLowerInvariant, so target strings are case-insensitive; lowercase constants are
        /// required for this to work.
        /// </summary>
        public static PackageTarget FromString(string targetStr)
        {
            // For example, "DmiAvb" is read as DmiAvb and is written back as "dmiavb".
            switch (targetStr.ToLowerInvariant())
            {
                case DMI_AVB_XML:
                    return PackageTarget.DmiAvb;
                case BABYSHARK_P16380_XML:
                    return PackageTarget.BabysharkP16380;
                default:
                    throw new PackageParseException("Unknown target string " + targetStr);
            }
        }

        public static string ToXmlRepr(this PackageTarget target)
        {
            switch (target)
            {
                case PackageTarget.DmiAvb:
                    return DMI_AVB_XML;
                case PackageTarget.BabysharkP16380:
                    return BABYSHARK_P16380_XML;
            }
            // Reached only for an integer cast to PackageTarget that is neither named member,
            // because each named member returns above.
            throw new ArgumentException();
        }
    }
}
