/*
 * Builds a firmware package from a target, a version and TYPE:VERSION:FILE arguments when they are
 * given, then lists the package's manifest and the byte size of every stored file. Main checks the
 * argument count, and Write hands each input file to FirmwarePackageWriter in argument order. List
 * then reopens the path through FirmwarePackageReader, so every write is followed by a read-back
 * of the same package.
 */
using FirmwarePackage.ManifestModel;

namespace FirmwarePackage.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The split limit of 3 keeps a FILE path that contains colons whole, e.g.
            // "milan:1:C:\fw.bin" gives ["milan", "1", "C:\fw.bin"]; with fewer than four
            // arguments the list is empty.
            var files = args.Skip(3).Select(a => a.Split(':', 3)).ToList();
            // One argument only lists, and three or more write then list; exactly two (package and
            // target with no version) is a usage error with exit code 2.
            if (args.Length == 0 || args.Length == 2 || files.Any(f => f.Length < 3))
            {
                Console.Error.WriteLine("usage: example PACKAGE [TARGET VERSION TYPE:VERSION:FILE ...]");
                return 2;
            }
            try
            {
                if (args.Length > 2)
                {
                    Write(args[0], PackageTargetExtensions.FromString(args[1]), args[2], files);
                }
                List(args[0]);
                return 0;
            }
            catch (PackageParseException e)
            {
                Console.Error.WriteLine("error: " + e.Message);
                return 1;
            }
        }

        private static void Write(string path, PackageTarget target, string version, List<string[]> files)
        {
            // All type strings are converted before File.Create, so an unknown type fails before
            // the output file is created or truncated.
            var types = files.Select(f => FileTypeExtensions.FromString(f[0])).ToList();
            using (var output = File.Create(path))
            using (var writer = new FirmwarePackageWriter(output, target, version))
            {
                for (var i = 0; i < files.Count; i++)
                {
                    using (var contents = File.OpenRead(files[i][2]))
                    {
                        // Each input stream is disposed as soon as AddFile returns, so AddFile has
                        // to finish reading it within the call.
                        writer.AddFile(types[i], files[i][1], contents);
                    }
                }
            }
        }

        private static void List(string path)
        {
            using (var reader = new FirmwarePackageReader(File.OpenRead(path)))
            {
                Console.WriteLine($"target {reader.Manifest.Target.ToXmlRepr()}, version {reader.Manifest.Version}");
                foreach (var file in reader.Manifest.Files)
                {
                    using (var contents = reader.GetStream(file.Filename))
                    using (var copy = new MemoryStream())
                    {
                        // The entry is copied into memory only so that its byte count can be
                        // printed.
                        contents.CopyTo(copy);
                        var fpga = file.Type.IsFpgaFile() ? " (fpga)" : "";
                        Console.WriteLine($"  {file.Type.ToXmlRepr()} {file.Type.UserFacingName()}{fpga} {file.Version} {copy.Length} bytes");
                    }
                }
            }
        }
    }
}
