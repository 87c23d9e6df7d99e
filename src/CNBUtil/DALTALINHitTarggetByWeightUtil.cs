/*
 * Random picks: a chance check, and a key chosen with odds in proportion to its weight.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CNBUtil
{
    public static class DALTALINHitTarggetByWeightUtil
    {
        public static bool Grab(float probability)
        {
            return Random.Range(0f, 1f) < probability;
        }

        public static string Grab(Dictionary<string, float> weights, string defaultKey)
        {
            float total = 0f;
            foreach (float weight in weights.Values)
            {
                total += weight;
            }
            float hit = Random.Range(0f, total);
            foreach (KeyValuePair<string, float> item in weights)
            {
                // With weights 2 and 1 the total is 3. A roll of 2.5 passes the first key (2.5 >
                // 2), drops to 0.5, and picks the second.
                if (item.Value > 0f && hit <= item.Value)
                {
                    return item.Key;
                }
                hit -= item.Value;
            }
            // Reached when no weight is positive.
            return defaultKey;
        }
    }
}
