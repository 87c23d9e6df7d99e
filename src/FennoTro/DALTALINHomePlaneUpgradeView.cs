/*
 * Upgrade screen for the plane selected in planeContainer. It shows either an unlocked or a locked
 * panel, up to three bonus description texts, and a store bullet launcher that can fire a preview.
 * Switching planes uses the same capture-based previous/next arrows as the home view, but
 * AssignValue also stops the preview, applies the fire-speed function or the locked-plane values,
 * and restarts firing only if it was on. The view follows selections made on the home screen
 * through "OnMainPlaneChange", and it also reacts to its lock view's unlock event and to the data
 * singleton's fire-speed change. OnDestroy removes those three hooks and despawns the launcher's
 * children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CNBData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BelmeRix;
using CNBRoot;
using TalreTia;
using CNBView;

namespace FennoTro
{
	public class DALTALINHomePlaneUpgradeView : MonoBehaviour
	{
		public const string OnActiveChange = "OnActiveChange";

		[SerializeField]
		private CNBHomePlaneContainer planeContainer;

		[SerializeField]
		private CNBStoreBulletLauncher bulletLauncher;

		[SerializeField]
		private GameObject _additionDes;

		[SerializeField]
		private GameObject _unlockView;

		[SerializeField]
		private GameObject _lockView;

		[SerializeField]
		private Text[] _descriptions;

		[SerializeField]
		private Button _lastPlaneBtn;

		[SerializeField]
		private Button _nextPlaneBtn;

		[SerializeField]
		private Toggle toggle;

		private int curPlaneId;

		private bool hasShow;

		/// <summary>
		/// Called by ExitView after the window has been closed, when set.
		/// </summary>
		public Action OnCloseViewInGame;

		/// <summary>
		/// Kept in a field so that the same delegate instance can be removed from OnFireSpeedChange
		/// in OnDestroy.
		/// </summary>
		private Action onFireSpeedChange;

		private void Start()
		{
			hasShow = true;
			// Unlocking a plane from the lock view redraws this view, so the unlocked panel
			// replaces the lock panel.
			_lockView.GetComponent<CNBPlaneUpgradeViewLockView>().OnUnlockNewPlane += RefreshView;
			NotificationCenter.DefaultCenter.AddObserver(this, "OnMainPlaneChange");
			curPlaneId = Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID;
			InitInPlaneStore();
			RefreshView();
			onFireSpeedChange = delegate
			{
				bulletLauncher.ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
			};
			MonoSingleton<BelmeRixData>.Instance.OnFireSpeedChange += onFireSpeedChange;
			StartCoroutine(BtnsAnimation());
			// The toggle is optional. When it is on, both the launcher and the container fire;
			// when it is off, both stop.
			if (toggle != null)
			{
				toggle.onValueChanged.AddListener(delegate(bool value)
				{
					if (value)
					{
						StartFire();
					}
					else
					{
						bulletLauncher.StopFireInStore();
						planeContainer.StopFire();
					}
				});
			}
		}

		private void OnDestroy()
		{
			_lockView.GetComponent<CNBPlaneUpgradeViewLockView>().OnUnlockNewPlane -= RefreshView;
			NotificationCenter.DefaultCenter.RemoveObserver(this, "OnMainPlaneChange");
			MonoSingleton<BelmeRixData>.Instance.OnFireSpeedChange -= onFireSpeedChange;
			// Every bullet under the launcher is despawned through TrashMan when the view goes
			// away.
			for (int i = 0; i < bulletLauncher.transform.childCount; i++)
			{
				TrashMan.despawn(bulletLauncher.transform.GetChild(i).gameObject);
			}
		}

		private void RefreshView()
		{
			// The container's current id is checked against CNBSkinManager's unlocked list. An
			// unlocked plane shows the bottom container with its tags and items refreshed; a
			// locked plane shows the refreshed lock view. Both branches end by redrawing the bonus
			// texts.
			if (Singleton<CNBSkinManager>.Instance.UnlockedSkinIdList.Contains(planeContainer.GetCurPlaneId()))
			{
				_unlockView.SetActive(true);
				_unlockView.GetComponent<CNBMainBottomContainer>().CheckTagStatu();
				_unlockView.GetComponent<CNBMainBottomContainer>().RefreshAllItemUI();
				_lockView.SetActive(false);
			}
			else
			{
				_unlockView.SetActive(false);
				_lockView.SetActive(true);
				_lockView.GetComponent<CNBPlaneUpgradeViewLockView>().RefreshUI();
			}
			RefreshAddtionView();
		}

		private void RefreshAddtionView()
		{
			// All texts are hidden first, so lines from the previous plane do not remain when the
			// new plane has fewer.
			foreach (Text text in _descriptions)
			{
				text.gameObject.SetActive(false);
			}
			List<string> planeAddtionDescription = Singleton<CNBSkinManager>.Instance.GetPlaneAddtionDescription(planeContainer.GetCurPlaneId());
			if (planeAddtionDescription.Count == 0)
			{
				_additionDes.SetActive(false);
				return;
			}
			_additionDes.SetActive(true);
			// The count is capped at three: 5 descriptions show 3, and 2 show 2. With fewer Text
			// slots than that, the method returns with the panel active but every text hidden.
			int showDescriptionCount = ((planeAddtionDescription.Count <= 3) ? planeAddtionDescription.Count : 3);
			if (_descriptions.Length < showDescriptionCount)
			{
				return;
			}
			for (int j = 0; j < showDescriptionCount; j++)
			{
				_descriptions[j].text = planeAddtionDescription[j];
				_descriptions[j].gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Reacts to a selection made on the home view: it redraws the plane and panels, then
		/// rewires the arrows so that their captured index matches the container again.
		/// </summary>
		public void OnMainPlaneChange()
		{
			planeContainer.setPlane();
			RefreshView();
			InitInPlaneStore();
		}

		public void InitInPlaneStore()
		{
			BtnsAddListener();
			SetBtnStatu();
			bulletLauncher.ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
		}

		public void BtnsAddListener()
		{
			// As in the home view, the closures capture this list and index. They are recaptured
			// only when InitInPlaneStore runs again.
			List<int> cannonIdList = planeContainer.PlaneIdList;
			int curCannonIdIndex = planeContainer.CurPlaneIdIndex;
			_lastPlaneBtn.onClick.RemoveAllListeners();
			_lastPlaneBtn.onClick.AddListener(delegate
			{
				if (curCannonIdIndex <= 0)
				{
					SetBtnStatu();
				}
				else
				{
					curCannonIdIndex--;
					AssignValue(cannonIdList, curCannonIdIndex);
				}
			});
			_nextPlaneBtn.onClick.RemoveAllListeners();
			_nextPlaneBtn.onClick.AddListener(delegate
			{
				if (curCannonIdIndex >= cannonIdList.Count - 1)
				{
					SetBtnStatu();
				}
				else
				{
					curCannonIdIndex++;
					AssignValue(cannonIdList, curCannonIdIndex);
				}
			});
		}

		private void AssignValue(List<int> cannonIdList, int curCannonIdIndex)
		{
			// The firing state is read before StopFire changes it, so AssignValue knows afterwards
			// whether to restart.
			bool firing = bulletLauncher.ShowFireInStore;
			planeContainer.StopFire();
			planeContainer.CurPlaneIdIndex = curCannonIdIndex;
			int planeId = cannonIdList[curCannonIdIndex];
			Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID = planeId;
			// Only unlocked planes get the fire-speed function and the "OnStorePlaneChange" post,
			// which makes the home view redraw and rewire. A locked plane gets
			// SetLockPlaneShowValue, and the home view is not told.
			if (Singleton<CNBSkinManager>.Instance.UnlockedSkinIdList.Contains(planeId))
			{
				bulletLauncher.ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
				NotificationCenter.DefaultCenter.PostNotification(this, "OnStorePlaneChange");
			}
			else
			{
				bulletLauncher.SetLockPlaneShowValue();
			}
			RefreshView();
			// The launcher is stopped before the plane with the explicit id is shown, so a restart
			// begins from a stopped state.
			bulletLauncher.StopFireInStore();
			planeContainer.setPlane(planeId);
			// Firing restarts on a switch only when it was on before it.
			if (firing)
			{
				StartFire();
			}
			SetBtnStatu();
		}

		public void SetBtnStatu()
		{
			// Uses the same visibility rule as the home view: one id hides both arrows, the first
			// index hides previous, and the last index hides next.
			List<int> planeIdList = planeContainer.PlaneIdList;
			int curPlaneIdIndex = planeContainer.CurPlaneIdIndex;
			if (planeIdList.Count == 1)
			{
				_lastPlaneBtn.gameObject.SetActive(false);
				_nextPlaneBtn.gameObject.SetActive(false);
			}
			else if (curPlaneIdIndex == 0)
			{
				_lastPlaneBtn.gameObject.SetActive(false);
				_nextPlaneBtn.gameObject.SetActive(true);
			}
			else if (curPlaneIdIndex == planeIdList.Count - 1)
			{
				_lastPlaneBtn.gameObject.SetActive(true);
				_nextPlaneBtn.gameObject.SetActive(false);
			}
			else
			{
				_lastPlaneBtn.gameObject.SetActive(true);
				_nextPlaneBtn.gameObject.SetActive(true);
			}
		}

		private IEnumerator BtnsAnimation()
		{
			// The arrow nudge matches the home view: 0.2 s of real-time delay, then endless
			// 100-unit yoyos of 0.5 s each.
			yield return new WaitForSecondsRealtime(0.2f);
			_lastPlaneBtn.transform.DOLocalMoveX(_lastPlaneBtn.transform.localPosition.x + 100f, 0.5f).SetUpdate(true).SetEase(Ease.InCubic)
				.SetAutoKill()
				.SetLoops(-1, LoopType.Yoyo);
			_nextPlaneBtn.transform.DOLocalMoveX(_nextPlaneBtn.transform.localPosition.x - 100f, 0.5f).SetUpdate(true).SetEase(Ease.InCubic)
				.SetAutoKill()
				.SetLoops(-1, LoopType.Yoyo);
		}

		public void ExitView()
		{
			// CloseView runs inside the transition mask's PlayOnce callback, and OnCloseViewInGame
			// runs after it.
			MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(delegate
			{
				Singleton<CNBNormalWindow>.Instance.CloseView("HomeView/DALTALINPlaneUpgradeView");
				if (OnCloseViewInGame != null)
				{
					OnCloseViewInGame();
				}
			}, null);
		}

		public void StartFire()
		{
			// The launcher starts before the container. The toggle and AssignValue both start
			// firing through this method.
			bulletLauncher.StartFireInStore();
			planeContainer.StartFire();
		}
	}
}
