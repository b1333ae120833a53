using UnityEngine;
using System.IO;
using System.Text;

//------------------------------------------------------------------------------
// BaseCSVHelper : loads the CSV tables into CSVFile
//------------------------------------------------------------------------------
public static class BaseCSVHelper
{
    // a plain CSV file, by its path in the project (the folder above Assets)
    public static CSVFile Load(string path)
    {
        CSVFile csvFile = new CSVFile();
        string fullPath = Path.Combine(Path.GetDirectoryName(Application.dataPath), path);
        if (File.Exists(fullPath) == false)
        {
            Debug.LogError("[BaseCSVHelper] Load, no file : " + fullPath);
            return csvFile;
        }
        csvFile.Load(File.ReadAllText(fullPath));
        return csvFile;
    }

    // an encrypted TextAsset from Resources (SecurityPlayerPrefs.Crypt of the CSV text)
    public static CSVFile LoadEncInResource(string name)
    {
        CSVFile csvFile = new CSVFile();
        TextAsset asset = Resources.Load(name, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("[BaseCSVHelper] LoadEncInResource, no TextAsset : " + name);
            return csvFile;
        }
        csvFile.Load(Encoding.UTF8.GetString(SecurityPlayerPrefs.Crypt(asset.bytes)));
        return csvFile;
    }
}
