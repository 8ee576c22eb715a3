/*
 * Checks that each FileType and PackageTarget converts to its XML string and back, and which file
 * types count as FPGA. It also checks the user-facing names by enum position, and that target
 * parsing ignores case even under a culture with special casing rules.
 */
using FirmwarePackage.ManifestModel;
using System.Globalization;

namespace FirmwarePackage.Tests
{
    public class NameTests
    {
        [Fact]
        public void FileTypesRoundTripAndName()
        {
            var types = Enum.GetValues<FileType>();

            Assert.All(types, t => Assert.Equal(t, FileTypeExtensions.FromString(t.ToXmlRepr())));
            // Enum.GetValues returns members sorted by value, so this also fixes the relative
            // order of the three FPGA types.
            Assert.Equal(new[] { FileType.Fpga_15t, FileType.Fpga_35t, FileType.LegacyUntypedFpga }, types.Where(t => t.IsFpgaFile()));
            // Names are checked by position: the first five members have names and every later one
            // is "Unknown", so inserting a member before the fifth changes which names are
            // expected.
            Assert.Equal(new[] { "MCU", "FPGA", "FPGA", "FPGA", "Milan" }, types.Take(5).Select(t => t.UserFacingName()));
            Assert.All(types.Skip(5), t => Assert.Equal("Unknown", t.UserFacingName()));
        }

        [Fact]
        public void TargetsRoundTripIgnoringCase()
        {
            Assert.All(Enum.GetValues<PackageTarget>(), t => Assert.Equal(t, PackageTargetExtensions.FromString(t.ToXmlRepr())));
            Assert.Equal(PackageTarget.BabysharkP16380, PackageTargetExtensions.FromString("P16380"));
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // Under tr-TR, culture-sensitive case mapping treats "I" differently, so a match
                // here shows FromString does not rely on the current culture.
                CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
                Assert.Equal(PackageTarget.DmiAvb, PackageTargetExtensions.FromString("DMIAVB"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Throws<PackageParseException>(() => PackageTargetExtensions.FromString("dmi"));
            // Every defined target round-trips above, so 7 is undefined; ToXmlRepr throws
            // ArgumentException for it, not PackageParseException.
            Assert.Throws<ArgumentException>(() => ((PackageTarget)7).ToXmlRepr());
        }
    }
}
