/*
 * Loads prefabs, sprites and materials from Resources by path, joining an optional folder with
 * "/", and instantiates a prefab as a child of a given parent.
 */
using UnityEngine;

public static class AssetUtils
{
    public static GameObject GetView(string path, string folder = null, bool cache = false)
    {
        return Resources.Load<GameObject>(folder != null ? folder + "/" + path : path);
    }

    public static GameObject GetGame(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    public static GameObject GetParticle(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    public static Sprite GetSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    public static Material GetMaterial(string path, string folder = null)
    {
        return Resources.Load<Material>(folder != null ? folder + "/" + path : path);
    }

    public static GameObject AddViewByPrefab(GameObject prefab, GameObject parent, int index = -1)
    {
        GameObject view = Object.Instantiate(prefab, parent.transform);
        // A negative index leaves the new child where Instantiate puts it, last among its
        // siblings; 0 moves it to the front.
        if (index >= 0)
        {
            view.transform.SetSiblingIndex(index);
        }
        return view;
    }
}
