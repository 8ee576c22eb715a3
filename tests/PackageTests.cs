/*
 * Tests FirmwarePackageWriter and FirmwarePackageReader over in-memory zip archives. WritePackage
 * builds a three-file package with the writer, two files of which share a type. Zip builds
 * archives by hand so the reader can be given packages the writer would not produce, such as one
 * with no manifest or one whose manifest names an absent entry.
 */
using FirmwarePackage.ManifestModel;
using System.IO.Compression;
using System.Text;

namespace FirmwarePackage.Tests
{
    public class PackageTests
    {
        private static MemoryStream Bytes(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        private static string Text(Stream stream)
        {
            // Disposing the StreamReader also disposes the stream passed in, which closes each zip
            // entry stream it reads.
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private static MemoryStream WritePackage()
        {
            var package = new MemoryStream();
            // The writer is disposed before the rewind, which completes the archive; the CanRead
            // check in the first test shows the caller's stream is left open.
            using (var writer = new FirmwarePackageWriter(package, PackageTarget.BabysharkP16380, "2.1"))
            {
                writer.AddFile(FileType.ImxRt, "1.0", Bytes("mcu"));
                writer.AddFile(FileType.Fpga_15t, "1.1", Bytes("fpga-a"));
                writer.AddFile(FileType.Fpga_15t, "1.2", Bytes("fpga-b"));
            }
            package.Position = 0;
            return package;
        }

        private static MemoryStream Zip(params (string Name, string Text)[] entries)
        {
            var package = new MemoryStream();
            // leaveOpen keeps package usable after the archive writes its end records on disposal,
            // and the rewind lets readers start at byte 0.
            using (var archive = new ZipArchive(package, ZipArchiveMode.Create, true))
            {
                foreach (var entry in entries)
                {
                    using (var s = archive.CreateEntry(entry.Name).Open())
                    {
                        Bytes(entry.Text).CopyTo(s);
                    }
                }
            }
            package.Position = 0;
            return package;
        }

        [Fact]
        public void WriterStoresEachFileUnderItsGuidAndAManifest()
        {
            var package = WritePackage();

            Assert.True(package.CanRead);
            using (var archive = new ZipArchive(package, ZipArchiveMode.Read))
            {
                var manifest = new Manifest(archive.GetEntry("manifest.xml")!.Open());
                Assert.Equal(PackageTarget.BabysharkP16380, manifest.Target);
                Assert.Equal("2.1", manifest.Version);
                Assert.Equal(new[] { FileType.ImxRt, FileType.Fpga_15t, FileType.Fpga_15t }, manifest.Files.Select(f => f.Type));
                Assert.Equal(new[] { "1.0", "1.1", "1.2" }, manifest.Files.Select(f => f.Version));
                // Entries are named by a GUID in "N" form rather than by type or version, so the
                // two Fpga_15t files do not collide.
                Assert.All(manifest.Files, f => Assert.True(Guid.TryParseExact(f.Filename, "N", out _)));
                Assert.Equal(new[] { "mcu", "fpga-a", "fpga-b" }, manifest.Files.Select(f => Text(archive.GetEntry(f.Filename)!.Open())));
                // Four entries: the three files plus manifest.xml.
                Assert.Equal(4, archive.Entries.Count);
            }
        }

        [Fact]
        public void ReaderHandsOutFilesByNameAndFirstOfType()
        {
            using (var reader = new FirmwarePackageReader(WritePackage()))
            {
                Assert.Equal(PackageTarget.BabysharkP16380, reader.Manifest.Target);
                // Lookup by name reaches the third file, while lookup by type returns the first
                // match in manifest order, which is "fpga-a" rather than "fpga-b".
                Assert.Equal("fpga-b", Text(reader.GetStream(reader.Manifest.Files[2].Filename)));
                Assert.Equal("mcu", Text(reader.GetStream(FileType.ImxRt)));
                Assert.Equal("fpga-a", Text(reader.GetStream(FileType.Fpga_15t)));
                Assert.Equal("fpga-a", Text(reader.GetEntry(FileType.Fpga_15t).Open()));
            }
        }

        [Fact]
        public void ReaderRejectsBadPackages()
        {
            var notZip = Bytes("not a zip");
            var error = Assert.Throws<PackageParseException>(() => new FirmwarePackageReader(notZip));
            Assert.Equal("Invalid zip archive", error.Message);
            // A failed constructor disposes the stream it was given, so CanRead turns false.
            Assert.False(notZip.CanRead);

            var noManifest = Zip(("a", "x"));
            error = Assert.Throws<PackageParseException>(() => new FirmwarePackageReader(noManifest));
            Assert.Equal("manifest.xml not found in package", error.Message);
            Assert.False(noManifest.CanRead);
        }

        [Fact]
        public void ReaderReportsFilesItLacks()
        {
            var manifest = "<Package><ManifestVersion>1</ManifestVersion><Target>dmiavb</Target><Version>1</Version>"
                + "<File><Type>milan</Type><Version>1</Version><Name>gone</Name></File></Package>";
            // The manifest lists "gone", which has no entry in the archive. Lookup fails both for
            // a type the manifest lacks and for a listed file whose entry is missing, and the
            // message uses the enum name "MilanModule", not the XML string "milan".
            using (var reader = new FirmwarePackageReader(Zip(("manifest.xml", manifest))))
            {
                Assert.Throws<PackageParseException>(() => reader.GetStream(FileType.ImxRt));
                Assert.Throws<PackageParseException>(() => reader.GetEntry(FileType.ImxRt));
                Assert.Throws<PackageParseException>(() => reader.GetStream("gone"));
                var error = Assert.Throws<PackageParseException>(() => reader.GetEntry(FileType.MilanModule));
                Assert.Equal("File of type MilanModule not found in package", error.Message);
            }
        }
    }
}
