using System.Collections.Generic;
using UnityEngine;

public static class GameUIUtils
{
    public static Dictionary<string, GameObject> CollectAllGameObjects(GameObject root)
    {
        Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
        foreach (Transform child in root.GetComponentsInChildren<Transform>(true))
        {
            objects[child.name] = child.gameObject;
        }
        return objects;
    }
}
