/*
 * Runs a boss enemy whose attacks launch ice bricks (apart from Skill11, which launches none),
 * using the same entry and round structure as its siblings. doShow slides the boss in, then
 * doStartAttack starts Action. Each round picks one of three skills: an aimed jittered burst, a
 * shake followed by a falling grid, or a charge across the screen driven by the shared _rb body.
 * The shooting skills all go through LaunchIceBrick.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneBoss005 : CNBPlaneBoss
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
                // The 1 s slide and 0.8 s hold must finish before the callback enables attacking
                // and starts Action.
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
            CurBossIndex = "005";
        }

        private IEnumerator Action()
        {
            while (gameObject.activeSelf)
            {
                mouth.SetActive(true);
                var targetPosition = (Vector2) transform.parent.InverseTransformPoint(CNBGunCarriage.Instance.transform.position);
                var startPosition = (Vector2) transform.parent.InverseTransformPoint(mouth.transform.position);
                var direction = targetPosition - startPosition;
                // The angle is measured from +Y because x is passed first. Skill5 relies on this
                // when it uses Sin for X and Cos for Y.
                var angle = Mathf.Atan2(direction.x, direction.y);
                var waitSeconds = 1f;
                switch (rand.Next(3))
                {
                    case 0:
                        currentAttack = StartCoroutine(Skill5(startPosition, angle));
                        break;
                    case 1:
                        currentAttack = StartCoroutine(Skill6());
                        waitSeconds = 2f;
                        break;
                    case 2:
                        currentAttack = StartCoroutine(Skill11());
                        // Skill11 waits 0.5 s and then 4 s, so 4.5 s keeps the mouth open until
                        // the charge stops.
                        waitSeconds = 4.5f;
                        break;
                }
                yield return new WaitForSeconds(waitSeconds);
                mouth.SetActive(false);
                yield return new WaitForSeconds(0.5f);
                MoveToRandomPoint();
                yield return new WaitForSeconds(attackWaitSeconds);
            }
        }

        IEnumerator Skill5(Vector2 startPosition, float angle)
        {
            // 8 to 10 bricks with gaps of 1/brickNum, about 1 s in total. There is no coin flip
            // here; every brick is ice.
            int brickNum = rand.Next(8, 11);
            float waitSeconds = 1.0f / brickNum;
            for (int i = 0; i < brickNum; i++)
            {
                float bulletSpeedX = baseBulletSpeed * Mathf.Sin(angle + Random.Range(-0.2f, 0.2f));
                float bulletSpeedY = baseBulletSpeed * Mathf.Cos(angle + Random.Range(-0.2f, 0.2f));
                LaunchIceBrick(startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(bulletSpeedX, bulletSpeedY));
                yield return new WaitForSeconds(waitSeconds);
            }
        }

        IEnumerator Skill6()
        {
            // The shake targets are fixed from localPosition when the sequence is built. Two loops
            // of 0.4 s make 0.8 s, matching the wait before firing.
            DOTween.Sequence()
                .Append(transform.DOLocalMove(new Vector2(transform.localPosition.x, transform.localPosition.y + 100), 0.1f))
                .Append(transform.DOLocalMove(new Vector2(transform.localPosition.x, transform.localPosition.y - 100), 0.2f))
                .Append(transform.DOLocalMove(transform.localPosition, 0.1f))
                .SetLoops(2);
            yield return new WaitForSeconds(0.8f);
            float xPosStart = screenSize.x / 5;
            for (int i = 0; i < 5; i++)
            {
                for (int j = -2; j < 3; j++)
                {
                    // A 5×5 grid of size-60 ice bricks at columns -0.4 to 0.4 of screen width,
                    // dropping straight down. LaunchIceBrick fixes the body type, so no rbType is
                    // passed.
                    LaunchIceBrick(new Vector2(j * xPosStart, 
                        screenSize.y / 2 + 100), BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 60, new Vector2(0, -baseBulletSpeed));
                }
                yield return new WaitForSeconds(0.2f);
            }
        }

        IEnumerator Skill11()
        {
            // The boss recentres at a quarter of screen height. The 0.5 s wait outlasts the 0.2 s
            // tween before velocity is applied.
            transform.DOLocalMove(new Vector2(0, screenSize.y / 4), 0.2f);
            yield return new WaitForSeconds(0.5f);
            // The boss is pushed right twice as fast as it moves down. Drag 1 makes the physics
            // engine slow it over the 4 s, and the velocity is then zeroed.
            _rb.velocity = new Vector2(baseBulletSpeed * 2, -baseBulletSpeed);
            _rb.drag = 1;
            yield return new WaitForSeconds(4f);
            _rb.velocity = new Vector2(0, 0);
        }
        
        void LaunchIceBrick(Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed)
        {
            // Every ice brick is pooled from PlaneIceBrick, parented to the launcher with its
            // local values kept, and launched as a kinematic Ice-type ball.
            var brick = TrashMan.spawn(BelmeRixViewConst.PlaneIceBrick, position, default(Quaternion));
            brick.transform.SetParent(MonoSingleton<CNBBrickLauncher>.Instance.transform, false);
            brick.GetComponent<CNBPlaneBrick>().Launch(new CNBRoot.CNBBrickBase.CNBBrickBaseInfo()
            {
                BrickType = CNBRoot.CNBBrickBase.CNBBrickType.Ball,
                InitialNumber = initialNumber,
                SplitCount = splitCount,
                PlaneBrickTypeType = CNBRoot.CNBBrickBase.CNBPlaneBrickType.Ice,
                BrickSizeNum = brickSize
            }, initialSpeed, false, RigidbodyType2D.Kinematic);
        }
    }
}
