using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// Builds the bundle server's files from stubs/bundle-server: each folder of bundles-src that holds
/// files becomes a zip bundle (entries named by the game's bundle asset prefix, read from
/// ResourceLoad in the game assembly, and the path below bundles-src, lowercased), plus the manifest bundle
/// and bundlefileInfo.data (encrypted, as the game saves it); the two CSV files of the platform folder are
/// copied beside them.
/// </summary>
public static class BundleServer
{
    public const string Platform = "Android";

    /// <summary>Writes the server into target/Android; files whose content is unchanged are left alone.</summary>
    public static void Build(string source, string target)
    {
        string prefix = ((string)typeof(AS.ResourceLoad).GetField("BUNDLE_LOAD_PREFIX", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).ToLowerInvariant();
        string bundlesSource = Path.Combine(source, "bundles-src");
        string outFolder = Path.Combine(target, Platform);
        var manifest = new List<object>();
        var sizes = new List<object>();
        foreach (string folder in Directory.GetDirectories(bundlesSource, "*", SearchOption.AllDirectories).Where(d => Directory.GetFiles(d).Length > 0).OrderBy(d => d, StringComparer.Ordinal))
        {
            string name = Path.GetRelativePath(bundlesSource, folder).Replace('\\', '/').ToLowerInvariant();
            byte[] zip = Zip(Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (prefix + name + "/" + Path.GetFileName(f).ToLowerInvariant(), File.ReadAllBytes(f))));
            Write(Path.Combine(outFolder, name), zip);
            manifest.Add(new { name, hash = Convert.ToHexStringLower(MD5.HashData(zip)), dependencies = new string[0] });
            sizes.Add(new { _bundlePath = name, _bundleSize = zip.LongLength });
        }
        Write(Path.Combine(outFolder, Platform), Zip(new[] { ("AssetBundleManifest", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { bundles = manifest }))) }));
        Write(Path.Combine(outFolder, "bundlefileInfo.data"), AS.EncryptionUtility.EncryptData(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { _bundleFileinfoList = sizes })), AS.EncryptType.File));
        foreach (string file in Directory.GetFiles(Path.Combine(source, Platform)))
        {
            Write(Path.Combine(outFolder, Path.GetFileName(file)), File.ReadAllBytes(file));
        }
    }

    static byte[] Zip(IEnumerable<(string name, byte[] data)> entries)
    {
        var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            foreach (var (name, data) in entries)
            {
                var entry = zip.CreateEntry(name);
                entry.LastWriteTime = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);
                using (var s = entry.Open())
                {
                    s.Write(data, 0, data.Length);
                }
            }
        }
        return stream.ToArray();
    }

    // Written through a temporary file and a rename, so a player or test running meanwhile never reads half a file.
    static void Write(string path, byte[] data)
    {
        if (File.Exists(path) && File.ReadAllBytes(path).AsSpan().SequenceEqual(data))
        {
            return;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        string temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
        File.WriteAllBytes(temp, data);
        File.Move(temp, path, true);
    }
}
