/*
 * Runs one boss enemy. Awake looks up the mouth and flash objects and stores two delegates. doShow
 * slides the boss in and then calls doStartAttack, which starts the Action coroutine. Each Action
 * round opens the mouth, starts one of three brick-firing skills at random, closes the mouth and
 * moves to a random point. The skills fire through LaunchBrick, which picks either a normal brick
 * or a defense brick.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneBoss003 : CNBPlaneBoss
    {
        //点火的地方
        private GameObject mouth;
        private Image flashBG;
        /// <summary>
        /// Passed to BelmeRixDataSetting.GetSinglePlaneScoreByPart to set the initial number of
        /// every brick this boss launches.
        /// </summary>
        private int basePart = 3;

        private void Awake()
        {
            base.Awake();
            flashBG = _allObjects["FlashBG"].GetComponent<Image>();
            mouth = _allObjects["MouthOpen"];
            doShow = () =>
            {
                mouth.SetActive(false);
                // The slide to a sixth of screen height takes 1 s, followed by a 0.8 s hold. Only
                // after those 1.8 s does the callback switch the layer, set canAttack, hide the
                // flash and start the attack loop.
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
            CurBossIndex = "003";
        }

        private IEnumerator Action()
        {
            while (gameObject.activeSelf)
            {
                mouth.SetActive(true);
                // Both the target and the mouth are converted into the boss's parent space, so
                // direction and the launch point share one coordinate frame.
                var targetPosition = (Vector2) transform.parent.InverseTransformPoint(CNBGunCarriage.Instance.transform.position);
                var startPosition = (Vector2) transform.parent.InverseTransformPoint(mouth.transform.position);
                var direction = targetPosition - startPosition;
                // The arguments are x first, so the angle is measured from +Y and Sin/Cos of it
                // give the X/Y parts. For example, a target straight below gives Atan2(0, -1) = π:
                // sin π = 0 and cos π = -1, pointing straight down.
                var angle = Mathf.Atan2(direction.x, direction.y);
                var waitSeconds = 1f;
                // Next(3) yields 0, 1 or 2, one per case. waitSeconds is how long the mouth stays
                // open after the chosen skill starts.
                switch (rand.Next(3))
                {
                    case 0:
                        currentAttack = StartCoroutine(Skill4(startPosition));
                        break;
                    case 1:
                        currentAttack = StartCoroutine(Skill6());
                        waitSeconds = 2f;
                        break;
                    case 2:
                        currentAttack = StartCoroutine(Skill10(startPosition));
                        waitSeconds = 1f;
                        break;
                }
                // The chosen skill runs as its own coroutine. This loop only waits, so one round
                // lasts waitSeconds + 0.5 s + attackWaitSeconds.
                yield return new WaitForSeconds(waitSeconds);
                mouth.SetActive(false);
                yield return new WaitForSeconds(0.5f);
                MoveToRandomPoint();
                yield return new WaitForSeconds(attackWaitSeconds);
            }
        }

        IEnumerator Skill4(Vector2 startPosition)
        {
            // 22.5° in radians (π/8). The odd multiples (1 + 2j) for j = 0..7 give 22.5°, 67.5° …
            // 337.5°: eight directions 45° apart that miss the axes.
            var baseAngle = 22.5f / 180 * Mathf.PI;
            // The type is chosen once per skill call, so all 16 bricks of both volleys are the
            // same kind.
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

        IEnumerator Skill6()
        {
            // Each target is computed from localPosition when the sequence is built: up 100 in 0.1
            // s, down to 100 below in 0.2 s, back in 0.1 s. Two loops take 0.8 s, which matches
            // the wait below.
            DOTween.Sequence()
                .Append(transform.DOLocalMove(new Vector2(transform.localPosition.x, transform.localPosition.y + 100), 0.1f))
                .Append(transform.DOLocalMove(new Vector2(transform.localPosition.x, transform.localPosition.y - 100), 0.2f))
                .Append(transform.DOLocalMove(transform.localPosition, 0.1f))
                .SetLoops(2);
            yield return new WaitForSeconds(0.8f);
            // With j from -2 to 2, the five columns sit at -0.4, -0.2, 0, 0.2 and 0.4 of screen
            // width. Five rows 0.2 s apart give 25 bricks of size 60, falling at baseBulletSpeed.
            float xPosStart = screenSize.x / 5;
            var isNormal = rand.Next(2) == 0;
            for (int i = 0; i < 5; i++)
            {
                for (int j = -2; j < 3; j++)
                {
                    LaunchBrick(isNormal, new Vector2(j * xPosStart, 
                        screenSize.y / 2 + 100), BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 60, new Vector2(0, -baseBulletSpeed), RigidbodyType2D.Kinematic);
                }
                yield return new WaitForSeconds(0.2f);
            }
        }

        IEnumerator Skill10(Vector2 startPosition)
        {
            // Five pairs 0.2 s apart. In each pair one brick flies down-left and one down-right at
            // 45°, with a speed length of baseBulletSpeed·√2. These are always normal bricks with
            // dynamic bodies.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    LaunchNormalBrick(startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(j == 0 ? -baseBulletSpeed : baseBulletSpeed, -baseBulletSpeed), RigidbodyType2D.Dynamic);
                }

                yield return new WaitForSeconds(0.2f);
            }
        }
        
        void LaunchBrick(bool isNormal, Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed
            , RigidbodyType2D rbType = RigidbodyType2D.Dynamic)
        {
            // rbType reaches only normal bricks; the other branch always launches kinematic
            // bricks.
            if (isNormal)
            {
                LaunchNormalBrick(position, initialNumber, splitCount, brickSize, initialSpeed, rbType);
            }
            else
            {
                LaunchDefenseBrick(position, initialNumber, splitCount, brickSize, initialSpeed);
            }
        }
        
        void LaunchDefenseBrick(Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed)
        {
            var brick = TrashMan.spawn(BelmeRixViewConst.PlaneDefenseBrick, position, default(Quaternion));
            // Passing false keeps the spawned local position rather than the world placement, so
            // position is read in the launcher's local space.
            brick.transform.SetParent(MonoSingleton<CNBBrickLauncher>.Instance.transform, false);
            brick.GetComponent<CNBPlaneBrick>().Launch(new CNBRoot.CNBBrickBase.CNBBrickBaseInfo()
            {
                BrickType = CNBRoot.CNBBrickBase.CNBBrickType.Ball,
                InitialNumber = initialNumber,
                SplitCount = splitCount,
                PlaneBrickTypeType = CNBRoot.CNBBrickBase.CNBPlaneBrickType.Defense,
                BrickSizeNum = brickSize
            }, initialSpeed, false, RigidbodyType2D.Kinematic);
        }
    }
}
