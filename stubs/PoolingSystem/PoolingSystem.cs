// Stand-in for the Advanced Pooling System asset: a pool of prefab instances by prefab name (Resources.Load of that name), handed out inactive and taken back by deactivating them.
using System.Collections.Generic;
using UnityEngine;

public class PoolingSystem : MonoBehaviour
{
    static PoolingSystem _Instance;

    // Prefab name -> how many instances to keep ready, in the order of the last SetUpPooling.
    readonly Dictionary<string, int> _Wanted = new Dictionary<string, int>();
    readonly Dictionary<string, GameObject> _Prefabs = new Dictionary<string, GameObject>();
    readonly Dictionary<string, List<GameObject>> _Pools = new Dictionary<string, List<GameObject>>();
    // Instance -> its pool's name, so DestroyAPS knows where it belongs.
    internal readonly Dictionary<GameObject, string> _Owners = new Dictionary<GameObject, string>();

    /// <summary>Made on first use and kept across scene loads.</summary>
    public static PoolingSystem Instance
    {
        get
        {
            if (_Instance == null)
            {
                var go = new GameObject("PoolingSystem");
                DontDestroyOnLoad(go);
                _Instance = go.AddComponent<PoolingSystem>();
            }
            return _Instance;
        }
    }

    /// <summary>Records the prefabs to pool; a name listed n times gets n ready instances.</summary>
    public void SetUpPooling(string[] prefabNames)
    {
        _Wanted.Clear();
        foreach (string name in prefabNames)
        {
            _Wanted[name] = _Wanted.TryGetValue(name, out int n) ? n + 1 : 1;
            if (!_Prefabs.ContainsKey(name))
            {
                GameObject prefab = Resources.Load<GameObject>(name);
                if (prefab == null) Debug.LogError("PoolingSystem: no prefab named " + name);
                _Prefabs[name] = prefab;
            }
        }
    }

    /// <summary>Creates instances until each recorded prefab has as many free ones as it was listed.</summary>
    public void GeneratePooledItems()
    {
        foreach (KeyValuePair<string, int> wanted in _Wanted)
        {
            int free = 0;
            foreach (GameObject go in Pool(wanted.Key)) if (!go.activeSelf) free++;
            for (; free < wanted.Value; free++) if (Create(wanted.Key) == null) break;
        }
    }

    /// <summary>Destroys the free instances of prefabs the last SetUpPooling did not list.</summary>
    public void UnloadUselessPoolObject()
    {
        foreach (string name in new List<string>(_Pools.Keys))
        {
            if (_Wanted.ContainsKey(name)) continue;
            List<GameObject> pool = Pool(name);
            foreach (GameObject go in pool.ToArray())
            {
                if (go.activeSelf) continue;
                pool.Remove(go);
                _Owners.Remove(go);
                Destroy(go);
            }
            if (pool.Count == 0) { _Pools.Remove(name); _Prefabs.Remove(name); }
        }
    }

    /// <summary>A free (inactive) instance of that prefab, made if none is free; null if there is no such prefab.</summary>
    public GameObject GetPooledItem(string itemType)
    {
        foreach (GameObject go in Pool(itemType)) if (!go.activeSelf) return go;
        return Create(itemType);
    }

    // Live instances of that prefab (destroyed ones are dropped).
    List<GameObject> Pool(string name)
    {
        if (!_Pools.TryGetValue(name, out List<GameObject> pool)) _Pools[name] = pool = new List<GameObject>();
        pool.RemoveAll(go => go == null);
        return pool;
    }

    GameObject Create(string name)
    {
        if (!_Prefabs.TryGetValue(name, out GameObject prefab))
            _Prefabs[name] = prefab = Resources.Load<GameObject>(name);
        if (prefab == null) return null;
        // Instances live in the scene that made them (the pool itself is kept across scenes), so a
        // scene load takes them away and the pool drops them.
        GameObject go = Instantiate(prefab);
        go.SetActive(false);
        Pool(name).Add(go);
        _Owners[go] = name;
        return go;
    }
}

public static class PoolingSystemExtensions
{
    /// <summary>Returns a pooled instance: it is deactivated and kept for reuse. Anything else is destroyed.</summary>
    public static void DestroyAPS(this GameObject myobject)
    {
        if (myobject == null) return;
        if (PoolingSystem.Instance._Owners.ContainsKey(myobject)) myobject.SetActive(false);
        else Object.Destroy(myobject);
    }
}

// Imported by a src file but nothing in it is used.
namespace PathologicalGames
{
    // A namespace with no types is not in the compiled assembly; this keeps it there.
    internal static class NamespaceMarker { }
}
