/*
 * Tests Manifest parsing from XML strings and streams, and the exact PackageParseException message
 * for each missing or invalid element. They also check a write-then-read round trip through
 * XmlWriter and the field-by-field equality of FileManifest.
 */
using FirmwarePackage.ManifestModel;
using System.Text;
using System.Xml;

namespace FirmwarePackage.Tests
{
    public class ManifestTests
    {
        /// <summary>
        /// A valid package header with no closing tag; cases append File elements and then
        /// "&lt;/Package&gt;", so that only the file-level part varies.
        /// </summary>
        private const string Head = "<Package><ManifestVersion>1</ManifestVersion><Target>dmiavb</Target><Version>3</Version>";

        [Fact]
        public void ReadsTargetVersionAndFilesInOrder()
        {
            // The mixed-case "DmiAvb" still parses, so target matching ignores case; type strings
            // map to enum members with different names, e.g. "fpga1bitstream" becomes EngineFpga1.
            var manifest = new Manifest("<Package><ManifestVersion>1</ManifestVersion><Target>DmiAvb</Target><Version>4.2</Version>"
                + "<File><Type>sharc1</Type><Version>a</Version><Name>n1</Name></File>"
                + "<File><Type>fpga1bitstream</Type><Version>b</Version><Name>n2</Name></File></Package>");

            Assert.Equal(PackageTarget.DmiAvb, manifest.Target);
            Assert.Equal("4.2", manifest.Version);
            // Comparing whole lists depends on FileManifest value equality and on File elements
            // keeping their document order.
            Assert.Equal(new List<FileManifest>
            {
                new FileManifest { Type = FileType.EngineSharc1, Version = "a", Filename = "n1" },
                new FileManifest { Type = FileType.EngineFpga1, Version = "b", Filename = "n2" },
            }, manifest.Files);
            // A manifest with no File elements yields an empty Files list rather than failing.
            Assert.Empty(new Manifest(new MemoryStream(Encoding.UTF8.GetBytes(Head + "</Package>"))).Files);
        }

        /// <summary>
        /// The cases follow the checks in order: ManifestVersion missing, non-integer, or the
        /// unsupported 2; then Target and Version; then each File's Type, Version and Name. "No
        /// Version element found" serves both the package level and the file level, and the
        /// upper-case "IMXRT" is rejected even though target strings ignore case.
        /// </summary>
        [Theory]
        [InlineData("<Package><Target>dmiavb</Target><Version>3</Version></Package>", "No ManifestVersion Found")]
        [InlineData("<Package><ManifestVersion>one</ManifestVersion><Target>dmiavb</Target><Version>3</Version></Package>", "Manifest version must be integer")]
        [InlineData("<Package><ManifestVersion>2</ManifestVersion><Target>dmiavb</Target><Version>3</Version></Package>", "Manifest version 2 not supported by this library")]
        [InlineData("<Package><ManifestVersion>1</ManifestVersion><Version>3</Version></Package>", "No Target element found")]
        [InlineData("<Package><ManifestVersion>1</ManifestVersion><Target>p16381</Target><Version>3</Version></Package>", "Unknown target string p16381")]
        [InlineData("<Package><ManifestVersion>1</ManifestVersion><Target>dmiavb</Target></Package>", "No Version element found")]
        [InlineData(Head + "<File><Version>1</Version><Name>n</Name></File></Package>", "No Type element found")]
        [InlineData(Head + "<File><Type>milan</Type><Name>n</Name></File></Package>", "No Version element found")]
        [InlineData(Head + "<File><Type>milan</Type><Version>1</Version></File></Package>", "No Name element found")]
        [InlineData(Head + "<File><Type>fpga6</Type><Version>1</Version><Name>n</Name></File></Package>", "Unknown filetype string fpga6")]
        [InlineData(Head + "<File><Type>IMXRT</Type><Version>1</Version><Name>n</Name></File></Package>", "Unknown filetype string IMXRT")]
        public void RejectsBadManifests(string xml, string message)
        {
            Assert.Equal(message, Assert.Throws<PackageParseException>(() => new Manifest(xml)).Message);
        }

        [Fact]
        public void WrittenManifestReadsBack()
        {
            // Files can be filled straight after the parameterless constructor, so it must start
            // as an empty list.
            var manifest = new Manifest { Target = PackageTarget.BabysharkP16380, Version = "5" };
            manifest.Files.Add(new FileManifest { Type = FileType.EngineDanteCapability, Version = "1", Filename = "x" });
            manifest.Files.Add(new FileManifest { Type = FileType.Fpga_35t, Version = "2", Filename = "y" });
            var text = new StringBuilder();
            // The XmlWriter is disposed before text is read, so the output is flushed into the
            // StringBuilder.
            using (var xw = XmlWriter.Create(text))
            {
                manifest.WriteTo(xw);
            }

            var read = new Manifest(text.ToString());
            Assert.Equal(PackageTarget.BabysharkP16380, read.Target);
            Assert.Equal("5", read.Version);
            Assert.Equal(manifest.Files, read.Files);
        }

        [Fact]
        public void FileManifestsEqualOnlyWhenAllFieldsMatch()
        {
            var file = new FileManifest { Type = FileType.ImxRt, Version = "1", Filename = "a" };

            Assert.True(file.Equals(new FileManifest { Type = FileType.ImxRt, Version = "1", Filename = "a" }));
            Assert.False(file.Equals(new FileManifest { Type = FileType.MilanModule, Version = "1", Filename = "a" }));
            Assert.False(file.Equals(new FileManifest { Type = FileType.ImxRt, Version = "2", Filename = "a" }));
            Assert.False(file.Equals(new FileManifest { Type = FileType.ImxRt, Version = "1", Filename = "b" }));
            // Equals(null) returns false instead of throwing.
            Assert.False(file.Equals(null));
        }
    }
}
