/*
 * Models a package manifest: the format version, the hardware target, the package version and the
 * list of file records. It can be built empty for writing, or parsed from an XElement, XML text or
 * a stream. Each parse route reaches the XElement constructor, which checks fields in order and
 * throws PackageParseException at the first failure. WriteTo emits a Package element whose
 * children that constructor accepts again.
 */
using System.Xml;
using System.Xml.Linq;

namespace FirmwarePackage.ManifestModel
{
    public class Manifest
    {
        /// <summary>
        /// Parsing never assigns this property. Only version 1 is accepted, so the default already
        /// matches any parsed manifest.
        /// </summary>
        public int ManifestVersion { get; set; } = 1;
        public PackageTarget Target { get; set; }
        public string Version { get; set; } = "";
        public List<FileManifest> Files { get; set; } = new List<FileManifest>();

        public Manifest(XElement manifestRoot)
        {
            var manifestVersionStr = manifestRoot.Element("ManifestVersion")?.Value;
            if (manifestVersionStr == null)
            {
                throw new PackageParseException("No ManifestVersion Found");
            }
            // TryParse rejects "1.0" or "one" with the integer message, while "2" parses and then
            // fails the version check below.
            if (!int.TryParse(manifestVersionStr, out var manifestVersion))
            {
                throw new PackageParseException("Manifest version must be integer");
            }
            if (manifestVersion != 1)
            {
                throw new PackageParseException($"Manifest version {manifestVersion} not supported by this library");
            }

            var targetStr = manifestRoot.Element("Target")?.Value;
            if (targetStr == null)
            {
                throw new PackageParseException("No Target element found");
            }
            Target = PackageTargetExtensions.FromString(targetStr);

            var versionStr = manifestRoot.Element("Version")?.Value;
            if (versionStr == null)
            {
                throw new PackageParseException("No Version element found");
            }
            Version = versionStr;

            // Zero File elements give an empty list. Any malformed File aborts the whole parse
            // through FileManifest's constructor.
            Files = manifestRoot.Elements("File").Select(fileRoot => new FileManifest(fileRoot)).ToList();
        }

        public Manifest(string manifestText) : this(XElement.Parse(manifestText))
        {
        }

        public Manifest(Stream stream) : this(XElement.Load(XmlReader.Create(stream)))
        {
        }

        public Manifest()
        {
        }

        public void WriteTo(XmlWriter output)
        {
            output.WriteStartElement("Package");
            new XElement("ManifestVersion", ManifestVersion).WriteTo(output);
            new XElement("Target", Target.ToXmlRepr()).WriteTo(output);
            new XElement("Version", Version).WriteTo(output);
            foreach (var file in Files)
            {
                file.WriteTo(output);
            }
            output.WriteEndElement();
        }
    }
}
