/*
 * Keeps a current stage index and a per-stage item count as public fields.
 */
using BelmeRix;
using CNBView;
using TalreTia;
using GiftClient;
using UnityEngine;

namespace CNBData
{
    public class CNBMapManager : MonoSingleton<CNBMapManager>
    {
        public int CurStage = 0;
        public int StageItems = 10;
    }
}
