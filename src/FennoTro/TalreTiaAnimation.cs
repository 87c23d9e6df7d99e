/*
 * Pop-in and pop-out animation for a window. On Start it fades its own Image to 0.7 alpha, scales
 * the container up from zero with a bounce and then calls FinishStartAnim. QuitWindowAni fades
 * that Image out and shrinks the container away before running its callback. Every tween uses
 * unscaled time.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FennoTro
{
	public class TalreTiaAnimation : MonoBehaviour
	{
		[SerializeField]
		private Transform container;

		[HideInInspector]
		public Action FinishStartAnim;

		private void Start()
		{
			GetComponent<Image>().DOFade(0.7f, 0.5f).SetUpdate(true);
			container.gameObject.SetActive(true);
			Sequence sequence = DOTween.Sequence();
			// From() grows the container from 0 to its current scale in 0.1 s. It then goes to
			// 1.1, 0.9 and 1 for a bounce, 0.5 s in all.
			sequence.Append(container.DOScale(0f, 0.1f).From().SetEase(Ease.InOutQuad))
				.Append(container.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.1f).SetEase(Ease.InOutQuad))
				.Append(container.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.1f).SetEase(Ease.InOutQuad))
				.Append(container.DOScale(Vector3.one, 0.2f).SetEase(Ease.InOutQuad))
				.SetUpdate(true)
				.AppendCallback(delegate
				{
					if (FinishStartAnim != null)
					{
						FinishStartAnim();
					}
				});
		}

		public void QuitWindowAni(Action action = null, bool needHideMask = true)
		{
			// The fade gets a null action, so the caller's action runs only from the scale
			// sequence or directly, never from the fade.
			HideMask(null, needHideMask);
			if (container.gameObject.activeSelf)
			{
				Sequence sequence = DOTween.Sequence();
				sequence.Append(container.DOScale(0.9f, 0.1f).SetEase(Ease.InOutQuad)).Append(container.DOScale(1.1f, 0.1f).SetEase(Ease.InOutQuad)).Append(container.DOScale(0f, 0.2f)
					.SetEase(Ease.InOutQuad))
					.SetUpdate(true)
					.AppendCallback(delegate
					{
						container.gameObject.SetActive(false);
						if (action != null)
						{
							action();
						}
					});
			}
			else if (action != null)
			{
				action();
			}
		}

		public void HideMask(Action action = null, bool needHideMask = true)
		{
			// With needHideMask false nothing fades and action is never invoked.
			if (needHideMask)
			{
				GetComponent<Image>().DOFade(0f, 0.3f).SetUpdate(true)
					.OnComplete(delegate
					{
						if (action != null)
						{
							action();
						}
					});
			}
		}
	}
}
