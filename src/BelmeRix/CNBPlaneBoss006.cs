/*
 * Runs a boss that rises into view, becomes hittable and then loops through random brick-firing
 * attacks until it is deactivated. The show delegate set in Awake ends by calling the start-attack
 * delegate, which starts the Action coroutine. Each pass of Action opens the mouth, picks one of
 * three skills, waits, closes the mouth and moves the boss. Skill4 and Skill7 fire rings of bricks
 * from the mouth. Skill8 flashes a warning and dives at the gun carriage's x. Every brick goes
 * through LaunchBrick, which picks a normal or stone brick.
 */
namespace BelmeRix
{
	using CNBData;
	using CNBRoot;
	using CNBUtil;
	using DG.Tweening;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class CNBPlaneBoss006 : CNBPlaneBoss
	{

		/// <summary>
		/// Shown only while a skill is firing; its position is the origin that bricks are launched
		/// from.
		/// </summary>
		private GameObject mouth;

		/// <summary>
		/// Full-screen warning image, faded in and out by Skill8 before the dive and hidden again
		/// when the boss is shown.
		/// </summary>
		private Image flashBG;

		/// <summary>
		/// Part index passed to the score lookup, so every brick this boss fires gets the same
		/// score.
		/// </summary>
		private int basePart = 3;

		private void Awake()
		{
			base.Awake();
			flashBG = _allObjects["FlashBG"].GetComponent<Image>();
			mouth = _allObjects["MouthOpen"];
			// Hides the mouth and slides the boss up to a sixth of the screen height over 1 s,
			// then waits 0.8 s. Only then does it move to the brick layer so bullets can hit it,
			// set canAttack and start attacking.
			doShow = delegate
			{
				mouth.SetActive(false);
				DOTween.Sequence().Append(transform.DOLocalMoveY(screenSize.y / 6f, 1f)).AppendInterval(0.8f).AppendCallback(delegate
				{
					CNBBrickLauncher.Instance.BrickLaunchOutsideTrigger = true;
					gameObject.layer = BelmeRixController.CNBBrickLayer;
					canAttack = true;
					flashBG.gameObject.SetActive(false);
					doStartAttack();
				});
			};
			doStartAttack = delegate
			{
				attackCoroutine = StartCoroutine(Action());
			};
			CurBossIndex = "006";
		}

		private IEnumerator Action()
		{
			while (gameObject.activeSelf)
			{
				mouth.SetActive(true);
				// Both points are converted into the boss parent's local space, so the target and
				// the origin share one coordinate system.
				Vector2 targetPosition = transform.parent.InverseTransformPoint(CNBGunCarriage.Instance.transform.position);
				Vector2 startPosition = transform.parent.InverseTransformPoint(mouth.transform.position);
				Vector2 direction = targetPosition - startPosition;
				float angle = Mathf.Atan2(direction.x, direction.y);
				float waitSeconds = 1f;
				// Picks 0, 1 or 2 with equal chance. Skill8 gets 3.4 s because its own waits add
				// to 1.2 s (0.2 + 0.8 + 0.2), and its final tween adds 2.2 s (0.2 + 1 + 1).
				switch (rand.Next(3))
				{
					case 0:
						currentAttack = StartCoroutine(Skill4(startPosition));
						break;
					case 1:
						currentAttack = StartCoroutine(Skill7(startPosition));
						break;
					case 2:
						currentAttack = StartCoroutine(Skill8(targetPosition));
						waitSeconds = 3.4f;
						break;
				}
				// After the skill's time the mouth closes; the boss moves 0.5 s later and then
				// rests for attackWaitSeconds before the next pattern.
				yield return new WaitForSeconds(waitSeconds);
				mouth.SetActive(false);
				yield return new WaitForSeconds(0.5f);
				MoveToRandomPoint();
				yield return new WaitForSeconds(attackWaitSeconds);
			}
		}

		private IEnumerator Skill4(Vector2 startPosition)
		{
			// Angles (1 + 2i) × 22.5° give 22.5°, 67.5° … 337.5°: eight directions 45° apart. They
			// are measured clockwise from straight up because x uses sin and y uses cos. Two such
			// rings go out 0.5 s apart.
			float baseAngle = 22.5f * Mathf.Deg2Rad;
			bool isNormal = rand.Next(2) == 0;
			for (int j = 0; j < 2; j++)
			{
				for (int i = 0; i < 8; i++)
				{
					LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(baseBulletSpeed * Mathf.Sin((1 + 2 * i) * baseAngle), baseBulletSpeed * Mathf.Cos((1 + 2 * i) * baseAngle)), RigidbodyType2D.Kinematic);
				}
				yield return new WaitForSeconds(0.5f);
			}
		}

		private IEnumerator Skill7(Vector2 startPosition)
		{
			float baseAngle = 15f * Mathf.Deg2Rad;
			// Angles (1 + 2i) × 15° give 12 directions 30° apart, fired one every 1/30 s, so each
			// ring sweeps round in about 0.4 s; two rings make 24 bricks.
			float waitSeconds = 1f / 30;
			// Chosen once per skill, so a whole volley is either all normal or all stone bricks.
			bool isNormal = rand.Next(2) == 0;
			for (int j = 0; j < 2; j++)
			{
				for (int i = 0; i < 12; i++)
				{
					LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(baseBulletSpeed * Mathf.Sin((1 + 2 * i) * baseAngle), baseBulletSpeed * Mathf.Cos((1 + 2 * i) * baseAngle)), RigidbodyType2D.Kinematic);
					yield return new WaitForSeconds(waitSeconds);
				}
			}
		}

		private IEnumerator Skill8(Vector2 targetPosition)
		{
			// Clamps the dive x into [minX, maxX]; a target left of minX makes the boss dive at
			// minX.
			float targetX = targetPosition.x;
			if (targetPosition.x < minX)
			{
				targetX = minX;
			}
			else if (targetPosition.x > maxX)
			{
				targetX = maxX;
			}
			transform.DOLocalMoveX(targetX, 0.2f);
			yield return new WaitForSeconds(0.2f);
			flashBG.gameObject.SetActive(true);
			// Two loops of a 0.2 s fade up and a 0.2 s fade down last 0.8 s, matching the wait
			// before the image is hidden.
			DOTween.Sequence().Append(flashBG.DOFade(1f, 0.2f)).Append(flashBG.DOFade(0.1f, 0.2f)).SetLoops(2);
			yield return new WaitForSeconds(0.8f);
			flashBG.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.2f);
			// The return height is read when the sequence is built, before the dive starts. So
			// after dropping to 300 units above the bottom edge and holding 1 s, the boss goes
			// back to the height it dove from.
			DOTween.Sequence().Append(transform.DOLocalMoveY(-screenSize.y / 2f + 300f, 0.2f)).AppendInterval(1f).Append(transform.DOLocalMoveY(transform.localPosition.y, 1f));
		}

		/// <summary>
		/// Routes to the normal or stone launcher. rbType is only passed on the normal path; stone
		/// bricks are always launched kinematic.
		/// </summary>
		private void LaunchBrick(bool isNormal, Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed, RigidbodyType2D rbType = RigidbodyType2D.Dynamic)
		{
			if (isNormal)
			{
				LaunchNormalBrick(position, initialNumber, splitCount, brickSize, initialSpeed, rbType);
			}
			else
			{
				LaunchStoneBrick(position, initialNumber, splitCount, brickSize, initialSpeed);
			}
		}

		private void LaunchStoneBrick(Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed)
		{
			// Taken from the pool and reparented with worldPositionStays false, which keeps the
			// brick's local position values rather than its world position.
			GameObject brick = TrashMan.spawn(BelmeRixViewConst.PlaneStoneBrick, position, default(Quaternion));
			brick.transform.SetParent(CNBBrickLauncher.Instance.transform, false);
			brick.GetComponent<CNBPlaneBrick>().Launch(new CNBBrickBase.CNBBrickBaseInfo
			{
				BrickType = CNBBrickBase.CNBBrickType.Ball,
				InitialNumber = initialNumber,
				SplitCount = splitCount,
				PlaneBrickTypeType = CNBBrickBase.CNBPlaneBrickType.Stone,
				BrickSizeNum = 100
			}, initialSpeed, false, RigidbodyType2D.Kinematic);
		}
	}
}
