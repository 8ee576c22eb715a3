/*
 * Holds one File record of a manifest: type, version and entry name. The record is parsed from an
 * XML element in which each of the three children is required, and WriteTo writes it back in the
 * same element shape.
 */
using System.Xml;
using System.Xml.Linq;

namespace FirmwarePackage.ManifestModel
{
    public class FileManifest: IEquatable<FileManifest>
    {
        public FileType Type { get; set; }
        public string Version { get; set; } = "";
        public string Filename { get; set; } = "";

        public FileManifest() { }
        public FileManifest(XElement fileRoot)
        {
            // Element returns the first matching child; a missing child gives null and throws,
            // while an empty one gives "" and is accepted.
            var typeStr = fileRoot.Element("Type")?.Value;
            if (typeStr == null)
            {
                throw new PackageParseException("No Type element found");
            }
            Type = FileTypeExtensions.FromString(typeStr);

            var versionStr = fileRoot.Element("Version")?.Value;
            if (versionStr == null)
            {
                throw new PackageParseException("No Version element found");
            }
            Version = versionStr;

            var filenameStr = fileRoot.Element("Name")?.Value;
            if (filenameStr == null)
            {
                throw new PackageParseException("No Name element found");
            }
            Filename = filenameStr;
        }

        public bool Equals(FileManifest? other)
        {
            // A null other turns each lifted comparison false, so Equals(null) returns false.
            return Type == other?.Type &&
                Version == other?.Version &&
                Filename == other?.Filename;
        }

        public void WriteTo(XmlWriter output)
        {
            var file = new XElement("File",
                new XElement("Type", Type.ToXmlRepr()),
                new XElement("Version", Version),
                new XElement("Name", Filename)
            );
            file.WriteTo(output);
        }
    }
}
