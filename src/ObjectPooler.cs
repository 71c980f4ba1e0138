/*
 * Keeps one list of copies per prefab, keyed by the prefab itself. A request hands back the first
 * inactive copy in its list, or makes a new copy when none is free. Copies come back inactive, so
 * the caller must activate them; a copy left inactive is handed out again.
 */
using System.Collections.Generic;
using UnityEngine;

// Hands out inactive copies of its prefabs, made when none is free and reused once inactive again.
public class ObjectPooler : MonoBehaviour
{
    /// <summary>
    /// Set by whichever instance woke last.
    /// </summary>
    public static ObjectPooler current;

    public GameObject smallMeat;
    public GameObject bigMeat;
    public GameObject projectile0;
    public GameObject projectile1;
    // Projectiles of one kind in flight at once; meat always comes.
    public int projectileAmount = 10;

    private Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    private void Awake()
    {
        current = this;
    }

    public GameObject GetPooledSmallMeat()
    {
        return GetPooledObject(smallMeat, true);
    }

    public GameObject GetPooledBigMeat()
    {
        return GetPooledObject(bigMeat, true);
    }

    public GameObject GetPooledProjectile0()
    {
        return GetPooledObject(projectile0, false);
    }

    public GameObject GetPooledProjectile1()
    {
        return GetPooledObject(projectile1, false);
    }

    private GameObject GetPooledObject(GameObject prefab, bool willGrow)
    {
        if (!pools.ContainsKey(prefab))
        {
            pools[prefab] = new List<GameObject>();
        }
        List<GameObject> pool = pools[prefab];
        foreach (GameObject obj in pool)
        {
            if (!obj.activeInHierarchy)
            {
                return obj;
            }
        }
        // Meat always grows. With projectileAmount 10 and all 10 copies of one projectile active,
        // the eleventh request gets null until one is deactivated.
        if (!willGrow && pool.Count >= projectileAmount)
        {
            return null;
        }
        GameObject newObj = Instantiate(prefab, transform.position, Quaternion.identity);
        newObj.SetActive(false);
        pool.Add(newObj);
        return newObj;
    }
}
