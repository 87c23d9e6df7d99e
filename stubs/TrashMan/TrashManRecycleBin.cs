// Replacement of TrashMan's recycle bin: the pool of one prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TrashBin
{
    [Serializable]
    public class TrashManRecycleBin
    {
        public GameObject prefab;
        public bool automaticallyRecycleParticleSystems;
        public Action<GameObject> onDespawnedEvent;
        internal readonly List<GameObject> pooled = new List<GameObject>();
    }
}
