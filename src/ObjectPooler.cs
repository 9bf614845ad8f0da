/*
 * Keeps pre-instantiated, deactivated copies of configured prefabs and hands out inactive ones by
 * tag. Awake builds one pool per PooledObject entry. GetObject scans the pools for the tag, and
 * FindAvailableObject activates and returns the first inactive member. When every member is
 * active, it instantiates a new one only if the entry is expandable. Callers give an object back
 * by deactivating it. DestroyAll deactivates every pooled object except those in entries flagged
 * notCleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalviZo;

public class ObjectPooler : Singleton<ObjectPooler>
{
    [Serializable]
    public class PooledObject
    {
        public string tag;
        public GameObject prefab;
        public int numToPool;
        public bool isExpandable;
        public bool notCleared;
    }

    /// <summary>
    /// A struct, but its list is a reference, so objects added to a copy's pool still land in the
    /// shared list kept in pools.
    /// </summary>
    private struct ObjectPool
    {
        public string tag;
        public List<GameObject> pool;
        public PooledObject originalInfo;

        public ObjectPool(string Tag, List<GameObject> objs, PooledObject info) { tag = Tag; pool = objs; originalInfo = info; }
    }

    [SerializeField] public PooledObject[] pooledObjects;
    private List<ObjectPool> pools;

    private void Awake() { CreatePools(); }

    private void Update() { }

    private void CreatePools() {
        pools = new List<ObjectPool>();
        foreach (PooledObject obj in pooledObjects) {
            List<GameObject> objs = new List<GameObject>();
            for (int i = 0; i < obj.numToPool; i++) {
                // Initial copies are placed at (1000, 1000, 1000). An expanded copy later keeps
                // the prefab's own position.
                GameObject tempObj = Instantiate(obj.prefab, Vector3.one * 1000, Quaternion.identity);
                tempObj.SetActive(false);
                objs.Add(tempObj);
            }

            pools.Add(new ObjectPool(obj.tag, objs, obj));
        }
    }

    /// <summary>
    /// Returns the object of the corresponding tag. Returns a null object if not found.
    /// </summary>
    public GameObject GetObject(string tag) {
        GameObject obj = null;
        foreach (ObjectPool pool in pools) {
            if (tag == pool.tag) {
                obj = FindAvailableObject(pool);
            }
        }

        return obj;
    }

    /// <summary>
    /// Returns an object that is currently inactive within the game hierarchy.
    /// </summary>
    private GameObject FindAvailableObject(ObjectPool pool) {
        // Availability means only that activeSelf is false, so any inactive pooled object is
        // reused, whatever state it was left in.
        for (int i = 0; i < pool.pool.Count; ++i) {
            if (!pool.pool[i].activeSelf) {
                pool.pool[i].SetActive(true);
                return pool.pool[i];
            }
        }

        if (pool.originalInfo.isExpandable) {
            GameObject tempObj = Instantiate(pool.originalInfo.prefab);
            tempObj.SetActive(true);
            pool.pool.Add(tempObj);
            return tempObj;
        } else {
            // Null here means the pool is exhausted and not expandable. GetObject also returns
            // null when no pool has the tag.
            return null;
        }
    }

    public void DestroyAll() {
        foreach (ObjectPool pool in pools) {
            foreach (GameObject obj in pool.pool) {
                if (!pool.originalInfo.notCleared) obj.SetActive(false);
            }
        }
    }
}
