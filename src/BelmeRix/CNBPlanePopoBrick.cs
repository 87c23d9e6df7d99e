/*
 * Triples the launch number, hides the text, and grows 1% per bullet hit until its width reaches
 * twice its size: from 100, the 70th hit reaches about 200.7.
 */
using UnityEngine;

namespace BelmeRix
{
	public class CNBPlanePopoBrick : CNBPlaneBrick
	{
		private void Awake()
		{
			base.Awake();
			doRefreshBrickUI = delegate
			{
				_curNumber *= 3f;
				_numberText.text = string.Empty;
				canChangeBrickColor = false;
				canShowBrickText = false;
			};
			doAfterCollisionEnter = delegate
			{
				if ((transform as RectTransform).sizeDelta.x < CurBrickInfo.BrickSizeNum * 2)
				{
					(transform as RectTransform).sizeDelta *= 1.01f;
				}
			};
		}
	}
}
