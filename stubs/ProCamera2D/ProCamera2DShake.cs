// Replacement of ProCamera2D's camera shake: a fading shake offset reported through OnShakePositionChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : MonoBehaviour
    {
        private static ProCamera2DShake _instance;

        public static ProCamera2DShake Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<ProCamera2DShake>();
                }
                if (_instance == null)
                {
                    _instance = new GameObject("ProCamera2DShake").AddComponent<ProCamera2DShake>();
                }
                return _instance;
            }
        }

        // CNBPlaneMode takes M, L and XL at 0, 1 and 2; CNBBrick names them by size; a gun hit takes the last.
        public List<ShakePreset> ShakePresets = new List<ShakePreset>
        {
            new ShakePreset { Name = "MShake", Strength = new Vector2(6f, 6f), Duration = 0.2f },
            new ShakePreset { Name = "LShake", Strength = new Vector2(10f, 10f), Duration = 0.25f },
            new ShakePreset { Name = "XLShake", Strength = new Vector2(15f, 15f), Duration = 0.3f }
        };

        public Action<Vector2> OnShakePositionChanged;
        private Coroutine _shaking;

        public void Shake(string presetName)
        {
            ShakePreset preset = ShakePresets.Find(p => p.Name == presetName);
            if (preset == null)
            {
                Debug.LogWarning("ProCamera2DShake: no preset named " + presetName);
                return;
            }
            Shake(preset);
        }

        public void Shake(ShakePreset preset)
        {
            if (_shaking != null)
            {
                StopCoroutine(_shaking);
            }
            _shaking = StartCoroutine(Shaking(preset));
        }

        private IEnumerator Shaking(ShakePreset preset)
        {
            for (float t = 0f; t < preset.Duration; t += Time.deltaTime)
            {
                float fade = 1f - t / preset.Duration;
                Report(new Vector2(preset.Strength.x * fade * Mathf.Sin(t * 90f), preset.Strength.y * fade * Mathf.Cos(t * 70f)));
                yield return null;
            }
            Report(Vector2.zero);
            _shaking = null;
        }

        private void Report(Vector2 offset)
        {
            if (OnShakePositionChanged != null)
            {
                OnShakePositionChanged(offset);
            }
        }
    }
}
