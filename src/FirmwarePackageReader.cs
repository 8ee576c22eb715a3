/*
 * Opens a firmware package held as a zip archive and parses its manifest.xml entry as soon as the
 * reader is constructed, so any reader that exists has a Manifest. Callers then fetch entries by
 * name or by FileType; a type is looked up in the manifest's file list and that record's Filename
 * is used as the entry name. The reader holds both the archive and the input stream and disposes
 * them together.
 */
using FirmwarePackage.ManifestModel;
using System.IO.Compression;

namespace FirmwarePackage
{
    public class FirmwarePackageReader : IDisposable
    {
        private Stream pkgFileStream;
        private ZipArchive zipArchive;
        public Manifest Manifest { get; private set; }

        public FirmwarePackageReader(Stream inputFile)
        {
            this.pkgFileStream = inputFile;
            try
            {
                this.zipArchive = new ZipArchive(pkgFileStream, ZipArchiveMode.Read);
                // A package without a manifest.xml entry fails here through GetStream, which
                // throws PackageParseException.
                this.Manifest = new Manifest(GetStream("manifest.xml"));
            }
            catch (Exception e)
            {
                // The caller gets no reader to dispose, so release the archive and stream here.
                this.zipArchive?.Dispose();
                this.pkgFileStream.Dispose();
                // A malformed zip makes the ZipArchive constructor throw InvalidDataException,
                // which becomes a PackageParseException; manifest errors are rethrown unchanged.
                if (e is InvalidDataException)
                {
                    throw new PackageParseException("Invalid zip archive");
                }
                throw;
            }
        }

        public Stream GetStream(string entryName)
        {
            var entry = zipArchive.GetEntry(entryName);
            if (entry == null)
            {
                throw new PackageParseException($"{entryName} not found in package");
            }
            return entry.Open();
        }

        public Stream GetStream(FileType type)
        {
            try
            {
                // First throws InvalidOperationException when no record has this type, and takes
                // the earliest record when several do; a listed file missing from the zip fails in
                // GetStream(string) with its name-based message.
                var fileInfo = Manifest.Files.First(f => f.Type == type);
                return GetStream(fileInfo.Filename);
            }
            catch (InvalidOperationException)
            {
                throw new PackageParseException($"File of type {type} not found in package");
            }
        }

        public ZipArchiveEntry GetEntry(FileType type)
        {
            try
            {
                var fileInfo = Manifest.Files.First(f => f.Type == type);
                // A missing entry is turned into InvalidOperationException so it lands in the same
                // catch as a missing record and gets the type-based message.
                return zipArchive.GetEntry(fileInfo.Filename) ?? throw new InvalidOperationException();
            }
            catch (InvalidOperationException)
            {
                throw new PackageParseException($"File of type {type} not found in package");
            }
        }

        public void Dispose()
        {
            zipArchive.Dispose();
            pkgFileStream.Dispose();
        }
    }

    public class PackageParseException : Exception
    {
        public PackageParseException(string message) : base(message) { }
    }
}
