/*
 * Drives the look of one gun carriage model: the firing particle effect, the shield, the head
 * colour and a flashing invincibility display. Awake looks up the named children Head, WakeFlame,
 * FireEffect and Shield and adds the CanvasGroup that Invincible later fades. The other methods
 * act on those cached references.
 */
using BelmeRix;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace BelmeRixGunCarriage
{
    public class CNBGunCarriageModel : MonoBehaviour
    {
        #region --字段--

        #region --Private--

        private ParticleSystem _fireEffect;

        private Dictionary<string, GameObject> _allObjects;

        private GameObject _head;

        private GameObject _shield;

        private GameObject _wakeFlameEffect;
        #endregion

        #endregion

        #region --生命周期--

        private void Awake()
        {
            // Indexing by name throws if the prefab lacks any of these children, so every model
            // prefab must contain all four.
            _allObjects=GameUIUtils.CollectAllGameObjects(gameObject);
            _head = _allObjects["Head"];
            _wakeFlameEffect = _allObjects["WakeFlame"];
            _fireEffect = _allObjects["FireEffect"].GetComponent<ParticleSystem>();

            // Invincible fetches this CanvasGroup, so Awake must run before it.
            gameObject.AddComponent<CanvasGroup>();

            _shield=_allObjects["Shield"];
    }

        #endregion
        #region --功能函数--

        public void StartFire(bool loop)
        {
            _fireEffect.Play();
        }

        public void ShowShield(bool active)
        {
            if (_shield == null)
            {
                _shield = _allObjects["Shield"];
            }
            _shield.SetActive(active);
        }

        public void StopFire()
        {
            _fireEffect.Stop();
        }

        /// <summary>
        /// 改变炮台颜色
        /// </summary>
        public void ChangeGunCarriageColor(Color changeColor, bool needChangeImmediately = true)
        {
            if (needChangeImmediately)
            {
                _head.GetComponent<UnityEngine.UI.Image>().color = changeColor;
            }
            else
            {
                // The colour change is handed to BelmeRixController's coroutine but runs on this
                // component, so it stops if this object is disabled or destroyed.
                StartCoroutine(BelmeRixController.Instance.TargetColorTwinkle(_head.GetComponent<UnityEngine.UI.Image>(), changeColor, 0.3f, 3));
            }
        }

        /// <summary>
        /// 设置模型显示为无敌状态
        /// </summary>
        public void Invincible(Action end)
        {
            StartCoroutine(GunCarriageFlash(this.GetComponent<CanvasGroup>(), end));
        }

        private IEnumerator GunCarriageFlash(CanvasGroup target, Action end)
        {
            // Each loop hides the model and its flame and fire effects for 0.15 s, then shows them
            // again for 0.1 s. Sixteen loops of 0.25 s flash for 4 s in unscaled time.
            Sequence tweener = DOTween.Sequence().Append(target.DOFade(0, 0))
                .AppendCallback(()=>
                {
                    _wakeFlameEffect.gameObject.SetActive(false);
                    _fireEffect.gameObject.SetActive(false);
                }).AppendInterval(0.15f).Append(target.DOFade(1, 0)).AppendCallback(()=>
                {
                    _wakeFlameEffect.gameObject.SetActive(true);
                    _fireEffect.gameObject.SetActive(true);
                    _fireEffect.Play();
                }).AppendInterval(0.1f).SetLoops(16, LoopType.Restart).SetUpdate(true).SetAutoKill(true);


            // The invincible time is counted in real time, matching the sequence's unscaled
            // update.
            yield return new WaitForSecondsRealtime(BelmeRixDataSetting.AfterGameRevivalGunCarriageInvincibleTime);

            // If the wait ends mid-flash, the lines below force the visible state before end is
            // called. A wait longer than 4 s finds the sequence already finished on its visible
            // step.
            tweener.Pause();
            target.DOFade(1, 0);
            _wakeFlameEffect.gameObject.SetActive(true);
            _fireEffect.gameObject.SetActive(true);
            _fireEffect.Play();
            if (end != null)
                end();
        }


        #endregion
    }
}
