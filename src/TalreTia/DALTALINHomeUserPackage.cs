/*
 * Singleton holder for the home screen's coin and diamond views. It relays the add-button show
 * state from a notification to each view and exposes their scale animations and icons.
 */
using System.Collections;
using BelmeRix;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using FennoTro;
using CNBRoot;

namespace TalreTia
{
	public class DALTALINHomeUserPackage : MonoSingleton<DALTALINHomeUserPackage>
	{
		public DALTALINDiamondView _diamondView;

		public DALTALINCoinView _coinView;

		private void Start()
		{
			NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnUserPackageShowStateChange);
		}

		public void OnUserPackageShowStateChange(NotificationCenter.Notification notification)
		{
			// The data may carry "HideCoinsAdd", "DiamondAddStatu" or both. "WithAnim" must also
			// be present as a bool whenever either of them is, because it is cast directly.
			Hashtable userData = notification.data;
			if (userData == null)
			{
				return;
			}
			if (userData.ContainsKey("HideCoinsAdd"))
			{
				bool isHideAdd = (bool)userData["HideCoinsAdd"];
				bool withAnim = (bool)userData["WithAnim"];
				_coinView.UpdateAddImg(isHideAdd, withAnim);
			}
			if (userData.ContainsKey("DiamondAddStatu"))
			{
				bool isShowAdd = (bool)userData["DiamondAddStatu"];
				bool withAnim2 = (bool)userData["WithAnim"];
				_diamondView.UpdateAddImg(isShowAdd, withAnim2);
			}
		}

		public void DiamondScaleAnimation()
		{
			_diamondView.DiamondScaleAnimation();
		}

		public void CoinScaleAnimation()
		{
			_coinView.CoinScaleAnimation();
		}

		public Image GetIcon(CNBUserPackage.PackageType type)
		{
			// The coin icon is the default, so any type other than Diamond returns it.
			Image icon = _coinView.Icon;
			switch (type)
			{
			case CNBUserPackage.PackageType.Coin:
				icon = _coinView.Icon;
				break;
			case CNBUserPackage.PackageType.Diamond:
				icon = _diamondView.Icon;
				break;
			}
			return icon;
		}

		private void OnDestroy()
		{
			// Removes the observer added in Start.
			NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnUserPackageShowStateChange);
		}
	}
}
