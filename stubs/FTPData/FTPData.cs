// Stand-in for the package channel to the transport company's server (not available here).
// SendPackage writes the record as JSON to <folder>/<channel>/<name>.json, where <folder> is the
// appSettings key TransportPackageFolder; a package of the same name is replaced. ui and the
// last argument (options of the real channel) are not used.
using System;
using System.Configuration;
using System.IO;
using Newtonsoft.Json;

public static class FTPData
{
    public static bool SendPackage(string channel, string name, CMN.Record rec, ref string err, bool ui, int n)
    {
        try
        {
            string dir = Path.Combine(ConfigurationManager.AppSettings["TransportPackageFolder"], channel);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name + ".json"), JsonConvert.SerializeObject(rec.DbValues, Formatting.Indented));
            return true;
        }
        catch (Exception e) { err = e.Message; }
        return false;
    }
}
