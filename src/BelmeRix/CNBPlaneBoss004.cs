/*
 * Runs a boss enemy with the same entry and attack loop as its siblings. doShow slides it in, then
 * doStartAttack starts Action, and each round fires one of three random skills. Skill4 fires two
 * eight-way volleys. Skill5 fires a jittered burst aimed at the gun carriage. Skill9 sweeps across
 * the screen, dropping rows of bricks through MakeBalls. Skill4 and Skill5 use LaunchBrick, whose
 * coin flip chooses between a normal brick and a stone-type brick. Skill9 always drops normal
 * bricks.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneBoss004 : CNBPlaneBoss
    {
        //点火的地方
        private GameObject mouth;
        private Image flashBG;
        private int basePart = 3;

        private void Awake()
        {
            base.Awake();
            flashBG = _allObjects["FlashBG"].GetComponent<Image>();
            mouth = _allObjects["MouthOpen"];
            doShow = () =>
            {
                mouth.SetActive(false);
                // Entry motion lasts 1 s plus a 0.8 s hold. Attacking, the layer change and hiding
                // FlashBG all wait until the callback at the end.
                DOTween.Sequence().Append(transform.DOLocalMoveY(screenSize.y / 6, 1f)).AppendInterval(0.8f).AppendCallback(delegate
                {
                    MonoSingleton<CNBBrickLauncher>.Instance.BrickLaunchOutsideTrigger = true;
                    gameObject.layer = BelmeRixController.CNBBrickLayer;
                    canAttack = true;
                    flashBG.gameObject.SetActive(false);
                    doStartAttack();
                });
            };
            doStartAttack = () => { attackCoroutine = StartCoroutine(Action()); };
            CurBossIndex = "004";
        }

        private IEnumerator Action()
        {
            while (gameObject.activeSelf)
            {
                mouth.SetActive(true);
                var targetPosition = (Vector2) transform.parent.InverseTransformPoint(CNBGunCarriage.Instance.transform.position);
                var startPosition = (Vector2) transform.parent.InverseTransformPoint(mouth.transform.position);
                var direction = targetPosition - startPosition;
                // X comes before Y in Atan2, so Skill5 can take Sin for the X speed and Cos for
                // the Y speed.
                var angle = Mathf.Atan2(direction.x, direction.y);
                var waitSeconds = 1f;
                switch (rand.Next(3))
                {
                    case 0:
                        currentAttack = StartCoroutine(Skill4(startPosition));
                        break;
                    case 1:
                        currentAttack = StartCoroutine(Skill5(startPosition, angle));
                        break;
                    case 2:
                        currentAttack = StartCoroutine(Skill9());
                        // Skill9 runs 0.2 s plus six 0.5 s steps, which is 3.2 s, so the mouth
                        // stays open for the whole sweep.
                        waitSeconds = 3.2f;
                        break;
                }
                yield return new WaitForSeconds(waitSeconds);
                mouth.SetActive(false);
                yield return new WaitForSeconds(0.5f);
                MoveToRandomPoint();
                yield return new WaitForSeconds(attackWaitSeconds);
            }
        }

        IEnumerator Skill4(Vector2 startPosition)
        {
            // π/8. Spacing (1 + 2j)·π/8 for j = 0..7 gives eight evenly spaced directions offset
            // 22.5° from the axes.
            var baseAngle = 22.5f / 180 * Mathf.PI;
            var isNormal = rand.Next(2) == 0;
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100,
                        new Vector2(baseBulletSpeed * Mathf.Sin((1 + j * 2) * baseAngle), baseBulletSpeed * Mathf.Cos((1 + j * 2) * baseAngle)), RigidbodyType2D.Kinematic);
                }

                yield return new WaitForSeconds(0.5f);
            }
        }

        IEnumerator Skill5(Vector2 startPosition, float angle)
        {
            // The upper bound is exclusive, so this gives 8, 9 or 10 bricks. The gap 1/brickNum
            // spreads the burst over about 1 s, for example 10 bricks at 0.1 s each, in line with
            // the 1 s mouth time.
            int brickNum = rand.Next(8, 11);
            float waitSeconds = 1.0f / brickNum;
            var isNormal = rand.Next(2) == 0;
            for (int i = 0; i < brickNum; i++)
            {
                // Each component gets its own ±0.2 rad jitter. Because the two draws differ, the
                // launch speed's length can differ slightly from baseBulletSpeed.
                float bulletSpeedX = baseBulletSpeed * Mathf.Sin(angle + Random.Range(-0.2f, 0.2f));
                float bulletSpeedY = baseBulletSpeed * Mathf.Cos(angle + Random.Range(-0.2f, 0.2f));
                LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(bulletSpeedX, bulletSpeedY), RigidbodyType2D.Kinematic);
                yield return new WaitForSeconds(waitSeconds);
            }
        }
        
        IEnumerator Skill9()
        {
            // The boss first jumps to the left bound minX at a quarter of screen height. The six
            // later steps each start a 0.2 s X tween and then spawn three bricks from the mouth.
            transform.DOLocalMove(new Vector2(minX, screenSize.y / 4), 0.2f);
            yield return new WaitForSeconds(0.2f);
            transform.DOLocalMoveX((minX - maxX) / 6, 0.2f).SetEase(Ease.Linear);
            // The mouth position is read as the tween starts, so each row's X comes from where the
            // boss is at that moment.
            StartCoroutine(MakeBalls(3, transform.parent.InverseTransformPoint(mouth.transform.position)));
            yield return new WaitForSeconds(0.5f);
            transform.DOLocalMoveX((maxX - minX) / 6, 0.2f).SetEase(Ease.Linear);
            StartCoroutine(MakeBalls(3, transform.parent.InverseTransformPoint(mouth.transform.position)));
            yield return new WaitForSeconds(0.5f);
            transform.DOLocalMoveX(maxX, 0.2f).SetEase(Ease.Linear);
            StartCoroutine(MakeBalls(3, transform.parent.InverseTransformPoint(mouth.transform.position)));
            yield return new WaitForSeconds(0.5f);
            transform.DOLocalMoveX((maxX - minX) / 6, 0.2f).SetEase(Ease.Linear);
            // Passing add = false makes this and the following rows spread toward -X instead of
            // +X.
            StartCoroutine(MakeBalls(3, transform.parent.InverseTransformPoint(mouth.transform.position), false));
            yield return new WaitForSeconds(0.5f);
            transform.DOLocalMoveX((minX - maxX) / 6, 0.2f).SetEase(Ease.Linear);
            StartCoroutine(MakeBalls(3, transform.parent.InverseTransformPoint(mouth.transform.position), false));
            yield return new WaitForSeconds(0.5f);
            transform.DOLocalMoveX(minX, 0.2f).SetEase(Ease.Linear);
            StartCoroutine(MakeBalls(3, transform.parent.InverseTransformPoint(mouth.transform.position), false));
            yield return new WaitForSeconds(0.5f);
        }
        
        /// <summary>
        /// Spawns one brick per frame (yield return null). X is offset from startPos by 0, 100 and
        /// 200, added or subtracted. Y is re-read from the mouth each frame, so it follows the boss
        /// while it moves. Every brick falls straight down at baseBulletSpeed.
        /// </summary>
        IEnumerator MakeBalls(int num, Vector2 startPos, bool add = true)
        {
            for (int i = 0; i < num; i++)
            {
                LaunchNormalBrick(new Vector2(startPos.x + (add ? i * 100 : -i * 100), transform.parent.InverseTransformPoint(mouth.transform.position).y), BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(0, -baseBulletSpeed), RigidbodyType2D.Kinematic);
                yield return null;
            }
        }
        
        void LaunchBrick(bool isNormal, Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed
            , RigidbodyType2D rbType = RigidbodyType2D.Dynamic)
        {
            if (isNormal)
            {
                LaunchNormalBrick(position, initialNumber, splitCount, brickSize, initialSpeed, rbType);
            }
            else
            {
                // Non-normal bricks here use the unknown-brick prefab and are always kinematic;
                // the caller's rbType is not used.
                LaunchUnknownBrick(position, initialNumber, splitCount, brickSize, initialSpeed);
            }
        }
        
        void LaunchUnknownBrick(Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed)
        {
            var brick = TrashMan.spawn(BelmeRixViewConst.PlaneUnknownBrick, position, default(Quaternion));
            brick.transform.SetParent(MonoSingleton<CNBBrickLauncher>.Instance.transform, false);
            brick.GetComponent<CNBPlaneBrick>().Launch(new CNBRoot.CNBBrickBase.CNBBrickBaseInfo()
            {
                BrickType = CNBRoot.CNBBrickBase.CNBBrickType.Ball,
                InitialNumber = initialNumber,
                SplitCount = splitCount,
                PlaneBrickTypeType = CNBRoot.CNBBrickBase.CNBPlaneBrickType.Stone,
                BrickSizeNum = brickSize
            }, initialSpeed, false, RigidbodyType2D.Kinematic);
        }
    }
}
