/*
 * Base for popup windows that have a mask Image on the same object and a scaled container. OnStart
 * fades the mask in and pops the container open. Close shrinks the container, fades the mask out
 * and destroys the object, while Dismiss plays the same animations without destroying anything.
 * OnAwake and OnStart are protected and must be called by a subclass. Each phase reports through
 * its own Action field.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BelmeRix;

namespace FennoTro
{
	public class TalreTiaBase : MonoBehaviour
	{
		[SerializeField]
		private Transform container;

		[HideInInspector]
		public Action AfterShowAnim;

		[HideInInspector]
		public Action AfterDismissAnim;

		[HideInInspector]
		public Action AfterMaskHideAnim;

		[HideInInspector]
		public Action AfterCloseAnim;

		private Image mask;

		protected void OnAwake()
		{
			// Until this runs, mask is null: every mask fade is skipped, and CloseContainer
			// destroys the object itself.
			mask = GetComponent<Image>();
		}

		protected void OnStart()
		{
			ShowMask();
			ShowContainer();
		}

		public void ShowMask()
		{
			if (mask != null)
			{
				mask.DOFade(0.8f, 0.4f).SetUpdate(true);
			}
		}

		public void ShowContainer()
		{
			container.gameObject.SetActive(true);
			Sequence sequence = DOTween.Sequence();
			sequence.Append(container.DOScale(0f, 0.1f).From().SetEase(Ease.InOutQuad))
				.Append(container.DOScale(BelmeRixDataSetting.BigScale, 0.08f).SetEase(Ease.InOutQuad))
				.Append(container.DOScale(BelmeRixDataSetting.SmallScale, 0.08f).SetEase(Ease.InOutQuad))
				.Append(container.DOScale(Vector3.one, 0.08f).SetEase(Ease.InOutQuad))
				.SetUpdate(true)
				.AppendCallback(delegate
				{
					if (AfterShowAnim != null)
					{
						AfterShowAnim();
					}
				});
		}

		public void CloseContainer(bool destroy = true)
		{
			if (container != null && container.gameObject.activeSelf)
			{
				Sequence sequence = DOTween.Sequence();
				// Dips to SmallScale, rises to BigScale, returns to 1 and then shrinks to 0,
				// taking 0.34 s in all, the same length as the mask fade.
				sequence.Append(container.DOScale(BelmeRixDataSetting.SmallScale, 0.08f).SetEase(Ease.InOutQuad)).Append(container.DOScale(BelmeRixDataSetting.BigScale, 0.08f).SetEase(Ease.InOutQuad)).Append(container.DOScale(1f, 0.08f).SetEase(Ease.InOutQuad))
					.Append(container.DOScale(0f, 0.1f).SetEase(Ease.InOutQuad))
					.SetUpdate(true)
					.AppendCallback(delegate
					{
						// The finally block keeps the destroy step even if AfterDismissAnim
						// throws.
						try
						{
							if (AfterDismissAnim != null)
							{
								AfterDismissAnim();
							}
							container.gameObject.SetActive(false);
						}
						finally
						{
							// The container destroys the object only when there is no mask; with a
							// mask, CloseMask destroys it instead, so Close destroys it through
							// one path. When the container is already inactive and there is no
							// mask, nothing is destroyed.
							if (mask == null && destroy)
							{
								DestroyAction();
							}
						}
					});
			}
		}

		public void HideMask()
		{
			if (mask != null)
			{
				// 0.34 seconds, the same as CloseMask's default.
				mask.DOFade(0f, 0.34f).SetUpdate(true).OnComplete(delegate
				{
					if (AfterMaskHideAnim != null)
					{
						AfterMaskHideAnim();
					}
				});
			}
		}

		public void CloseMask(float time = 0.34f)
		{
			if (mask != null)
			{
				// The finally block destroys the object after the fade even if AfterCloseAnim
				// throws.
				mask.DOFade(0f, time).SetUpdate(true).OnComplete(delegate
				{
					try
					{
						if (AfterCloseAnim != null)
						{
							AfterCloseAnim();
						}
					}
					finally
					{
						DestroyAction();
					}
				});
			}
		}

		protected virtual void DestroyAction()
		{
			// Subclasses can override this to replace destroying the whole GameObject.
			UnityEngine.Object.Destroy(gameObject);
		}

		public void Close()
		{
			CloseContainer();
			CloseMask();
		}

		public void Dismiss()
		{
			// Passing false and using HideMask, which has no destroy step, leaves the object
			// alive.
			CloseContainer(false);
			HideMask();
		}
	}
}
