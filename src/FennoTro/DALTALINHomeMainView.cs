/*
 * Home-screen view that lets the player step through the plane ids held by planeContainer with a
 * previous and a next arrow. Each step writes the chosen id into CNBDataMananger's
 * CurrentCannonSkinID and posts "OnMainPlaneChange". Start subscribes to four notifications, wires
 * the arrows, sets which of them are visible and starts their looping nudge animation. The
 * notification handlers re-show or rebuild the container and rewire the arrows. BtnsAddListener
 * captures the container's list and index at call time, so it must run again whenever that list or
 * index changes from elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using CNBData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BelmeRix;

namespace FennoTro
{
	public class DALTALINHomeMainView : MonoBehaviour
	{
		[SerializeField]
		private Button tip;

		[SerializeField]
		private CNBHomePlaneContainer planeContainer;

		[SerializeField]
		private Button _lastPlaneBtn;

		[SerializeField]
		private Button _nextPlaneBtn;

		private void Start()
		{
			// Each name subscribed here is removed again in OnDestroy, and each has a public
			// handler of the same name below.
			NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnReadyToStarGame);
			NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnResetGame);
			NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnUnlockNewCannon);
			NotificationCenter.DefaultCenter.AddObserver(this, "OnStorePlaneChange");
			BtnsAddListener();
			SetBtnStatu();
			StartCoroutine(BtnsAnimation());
			// Selecting page 2 saves the plane currently shown as the current skin and announces
			// it to other "OnMainPlaneChange" listeners.
			MonoSingleton<CNBPageView>.Instance.OnPageChanged += delegate(int index)
			{
				if (index == 2)
				{
					int cardId = planeContainer.PlaneIdList[planeContainer.CurPlaneIdIndex];
					Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID = cardId;
					NotificationCenter.DefaultCenter.PostNotification(this, "OnMainPlaneChange");
				}
			};
		}

		public void ReadyToStartGame()
		{
			// A zero-length fade to 0 hides the tip at once; SetUpdate(true) puts the tween on
			// unscaled time, so it still runs when timeScale is 0.
			tip.GetComponent<Image>().DOFade(0f, 0f).SetEase(Ease.InSine)
				.SetUpdate(true)
				.SetAutoKill();
		}

		private void OnDestroy()
		{
			// Writing the shown id back here keeps CurrentCannonSkinID equal to the container's
			// plane even when the page-2 handler never fired.
			int cardId = planeContainer.PlaneIdList[planeContainer.CurPlaneIdIndex];
			Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID = cardId;
			NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnReadyToStarGame);
			NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnResetGame);
			NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnUnlockNewCannon);
			NotificationCenter.DefaultCenter.RemoveObserver(this, "OnStorePlaneChange");
		}

		public void OnReadyToStarGame()
		{
			// Both arrows are hidden once a game is about to start; OnResetGame makes them visible
			// again through SetBtnStatu.
			_nextPlaneBtn.gameObject.SetActive(false);
			_lastPlaneBtn.gameObject.SetActive(false);
			ReadyToStartGame();
		}

		public void OnResetGame()
		{
			SetBtnStatu();
		}

		public void OnUnlockNewCannon()
		{
			// An unlock changes the id list, so the list is rebuilt before the plane is shown and
			// the arrows are rewired to capture the new list and index.
			planeContainer.InitPlaneIDList();
			planeContainer.setPlane();
			BtnsAddListener();
			SetBtnStatu();
		}

		public void OnStorePlaneChange()
		{
			planeContainer.setPlane();
			BtnsAddListener();
			SetBtnStatu();
		}

		public void BtnsAddListener(bool isInPlaneStore = false)
		{
			// The click closures share these two locals. Each click moves the local index and
			// pushes it into the container through AssignValue. Example: with 3 ids at index 1, a
			// next click sets the index to 2 and shows id [2], and SetBtnStatu then hides the next
			// arrow.
			List<int> cannonIdList = planeContainer.PlaneIdList;
			int curCannonIdIndex = planeContainer.CurPlaneIdIndex;
			// Clearing the listeners first leaves one handler per button, because this method runs
			// again after every unlock or store change.
			_lastPlaneBtn.onClick.RemoveAllListeners();
			_lastPlaneBtn.onClick.AddListener(delegate
			{
				// At either edge a click changes nothing and only refreshes which arrows are
				// visible.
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
			// The index is stored before setPlane so the container draws the new plane; the
			// notification and arrow refresh come after that.
			planeContainer.CurPlaneIdIndex = curCannonIdIndex;
			int planeId = cannonIdList[curCannonIdIndex];
			Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID = planeId;
			planeContainer.setPlane();
			NotificationCenter.DefaultCenter.PostNotification(this, "OnMainPlaneChange");
			SetBtnStatu();
		}

		public void SetBtnStatu()
		{
			List<int> planeIdList = planeContainer.PlaneIdList;
			int curPlaneIdIndex = planeContainer.CurPlaneIdIndex;
			// Hides any arrow that would step out of range: a single id hides both, index 0 hides
			// previous, the last index hides next, and any other index shows both.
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

		public IEnumerator BtnsAnimation()
		{
			// After 0.2 s of real time, the previous arrow yoyos 100 units right and the next
			// arrow 100 units left, each over 0.5 s with endless loops, measured from their
			// positions at that moment.
			yield return new WaitForSecondsRealtime(0.2f);
			_lastPlaneBtn.transform.DOLocalMoveX(_lastPlaneBtn.transform.localPosition.x + 100f, 0.5f).SetUpdate(true).SetEase(Ease.InCubic)
				.SetAutoKill()
				.SetLoops(-1, LoopType.Yoyo);
			_nextPlaneBtn.transform.DOLocalMoveX(_nextPlaneBtn.transform.localPosition.x - 100f, 0.5f).SetUpdate(true).SetEase(Ease.InCubic)
				.SetAutoKill()
				.SetLoops(-1, LoopType.Yoyo);
		}
	}
}
