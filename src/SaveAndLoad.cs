using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// Keeps DataManager's data in a local save, read at start and written on exit, and as text for
// the cloud save. The first instance lives across scene loads; it must wake after DataManager.
public class SaveAndLoad : MonoBehaviour
{
    // True when a local save existed at start but could not be read.
    public static bool errorOccur;

    private static SaveAndLoad instance;
    public static SaveAndLoad Instance
    {
        get { return instance; }
    }

    private string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.txt"); }
    }

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
        errorOccur = File.Exists(SavePath) && !LoadFromString(File.ReadAllText(SavePath));
    }

    // gateLevel,sumOfPlayTime,farthestDistance
    public string GetSaveString()
    {
        DataManager data = DataManager.Instance;
        return FormattableString.Invariant($"{data.gateLevel},{data.sumOfPlayTime},{data.farthestDistance}");
    }

    // Leaves DataManager as it was and returns false when the text is no save.
    public bool LoadFromString(string text)
    {
        string[] parts = text.Split(',');
        int gateLevel;
        float sumOfPlayTime, farthestDistance;
        if (parts.Length != 3
            || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out gateLevel)
            || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out sumOfPlayTime)
            || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out farthestDistance))
        {
            return false;
        }
        DataManager.Instance.gateLevel = gateLevel;
        DataManager.Instance.sumOfPlayTime = sumOfPlayTime;
        DataManager.Instance.farthestDistance = farthestDistance;
        return true;
    }

    public void ExitGame()
    {
        File.WriteAllText(SavePath, GetSaveString());
        Application.Quit();
    }
}
