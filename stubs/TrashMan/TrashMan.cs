// Replacement of the TrashMan pool: recycle bins by prefab name, spawn and despawn.
using System.Collections;
using System.Collections.Generic;
using TrashBin;
using UnityEngine;

public class TrashMan : MonoBehaviour
{
    public static TrashMan instance;
    public List<TrashManRecycleBin> recycleBinCollection = new List<TrashManRecycleBin>();
    private readonly Dictionary<string, TrashManRecycleBin> _binsByName = new Dictionary<string, TrashManRecycleBin>();

    private void Awake()
    {
        instance = this;
        foreach (TrashManRecycleBin bin in recycleBinCollection)
        {
            _binsByName[bin.prefab.name] = bin;
        }
    }

    public static GameObject spawn(string gameObjectName, Vector3 position)
    {
        return spawn(gameObjectName, position, Quaternion.identity);
    }

    /// <summary>
    /// The position is the local one: callers re-parent with worldPositionStays false.
    /// </summary>
    public static GameObject spawn(string gameObjectName, Vector3 position, Quaternion rotation)
    {
        // An unknown name throws KeyNotFoundException here, whereas TrashMan logs an error and
        // returns null.
        TrashManRecycleBin bin = instance._binsByName[gameObjectName];
        GameObject go;
        if (bin.pooled.Count > 0)
        {
            go = bin.pooled[bin.pooled.Count - 1];
            bin.pooled.RemoveAt(bin.pooled.Count - 1);
        }
        else
        {
            go = Instantiate(bin.prefab);
            go.name = bin.prefab.name;
        }
        // default(Quaternion) from the callers means no rotation.
        if (rotation.x == 0f && rotation.y == 0f && rotation.z == 0f && rotation.w == 0f)
        {
            rotation = Quaternion.identity;
        }
        go.transform.SetParent(null, false);
        go.transform.localPosition = position;
        go.transform.localRotation = rotation;
        go.SetActive(true);
        ParticleSystem particles = go.GetComponent<ParticleSystem>();
        if (bin.automaticallyRecycleParticleSystems && particles != null)
        {
            despawnAfterDelay(go, particles.main.startLifetime.constantMax);
        }
        return go;
    }

    public static void despawn(GameObject go)
    {
        TrashManRecycleBin bin;
        if (!instance._binsByName.TryGetValue(go.name, out bin))
        {
            Destroy(go);
            return;
        }
        if (bin.pooled.Contains(go))
        {
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(instance.transform, false);
        // The handlers run before the object is back in the pool, so what they spawn is never this object.
        if (bin.onDespawnedEvent != null)
        {
            bin.onDespawnedEvent(go);
        }
        bin.pooled.Add(go);
    }

    public static void despawnAfterDelay(GameObject go, float delayInSeconds)
    {
        instance.StartCoroutine(instance.DespawnLater(go, delayInSeconds));
    }

    private IEnumerator DespawnLater(GameObject go, float delayInSeconds)
    {
        yield return new WaitForSeconds(delayInSeconds);
        despawn(go);
    }
}
