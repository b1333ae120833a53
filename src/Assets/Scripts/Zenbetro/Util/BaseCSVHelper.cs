using UnityEngine;

//------------------------------------------------------------------------------
// BaseCSVHelper : loads the CSV tables into CSVFile
//------------------------------------------------------------------------------
public static class BaseCSVHelper
{
    // a plain CSV file, by its path in the project
    public static CSVFile Load(string path)
    {
        throw new System.NotImplementedException();
    }

    // an encrypted TextAsset from Resources
    public static CSVFile LoadEncInResource(string name)
    {
        throw new System.NotImplementedException();
    }
}
