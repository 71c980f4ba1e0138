using UnityEngine;

// The player's lasting data; the first instance lives across scene loads.
public class DataManager : MonoBehaviour
{
    public int gateLevel;
    public float sumOfPlayTime;
    public float farthestDistance;

    private static DataManager instance;
    public static DataManager Instance
    {
        get { return instance; }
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
    }
}
