/*
 * Runs a second boss with the same entry sequence and attack cycle as the one above, but with its
 * own skills: a jittered aimed burst, a spinning ring, and a dash followed by a dive. Bricks from
 * the first two skills go through LaunchBrick, which sometimes swaps a normal brick for a golden
 * one.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CNBRoot;

namespace BelmeRix {
    public class CNBPlaneBoss002 : CNBPlaneBoss {
        private GameObject mouth;
        private Image flashBG;
        /// <summary>
        /// Passed to GetSinglePlaneScoreByPart to get the initial number of every brick this boss
        /// launches.
        /// </summary>
        private int basePart = 3;
        private void Awake() {
            base.Awake();
            this.flashBG = this._allObjects["FlashBG"].GetComponent<Image>();
            this.mouth = this._allObjects["MouthOpen"];
            this.doShow = () => {
                 mouth.SetActive(false);
                // The boss rises to one sixth of the screen height, holds 0.8 s, and only then
                // enables canAttack and starts Action through doStartAttack.
                DOTween.Sequence().Append(this.transform.DOLocalMoveY(screenSize.y / 6f, 1)).AppendInterval(0.8f).AppendCallback(() => {
                    MonoSingleton<CNBBrickLauncher>.Instance.BrickLaunchOutsideTrigger = true;
                    this.gameObject.layer = BelmeRixController.CNBBrickLayer;
                    this.canAttack = true;
                    flashBG.gameObject.SetActive(false);
                    this.doStartAttack.Invoke();
                });
            };
            this.doStartAttack = () => {
                attackCoroutine = StartCoroutine(this.Action());
            };
            this.CurBossIndex = "002";
        }

        private IEnumerator Action() {
            while (this.gameObject.activeSelf) {
                this.mouth.SetActive(true);
                Vector2 targetPosition = this.transform.parent.InverseTransformPoint(MonoSingleton<CNBGunCarriage>.Instance.transform.position);
                Vector2 startPosition = this.transform.parent.InverseTransformPoint(this.mouth.transform.position);
                Vector2 direction = targetPosition - startPosition;
                // angle is measured from +Y toward +X, matching the (sin, cos) velocities the
                // skills build.
                var angle = Mathf.Atan2(direction.x, direction.y);
                var waitSeconds = 1f;
                // Skill8 gets 3.4 s because its coroutine takes 1.2 s and its final tween another
                // 2.2 s, so the mouth closes and MoveToRandomPoint runs only after the dive
                // returns. Skill5 and Skill7 finish within the default 1 s.
                switch(rand.Next(3)){
                    case 0:
                        currentAttack = StartCoroutine(this.Skill5(startPosition, angle));
                    break;
                    case 1:
                        currentAttack = StartCoroutine(this.Skill7(startPosition));
                    break;
                    case 2:
                        currentAttack = StartCoroutine(this.Skill8(targetPosition));
                        waitSeconds = 3.4f;
                    break;
                }
                yield return new WaitForSeconds(waitSeconds);
                this.mouth.SetActive(false);
                yield return new WaitForSeconds(0.5f);
                this.MoveToRandomPoint();
                yield return new WaitForSeconds(attackWaitSeconds);
            }
        }

        private IEnumerator Skill5(Vector2 startPosition, float angle) {
            var brickNum = rand.Next(8, 11);
            // The gap is 1/brickNum, so the burst lasts about one second; for example, 10 bricks
            // are 0.1 s apart.
            var waitSeconds = 1f / brickNum;
            for (var i = 0; i < brickNum; i++) {
                var singleSpeedX = baseBulletSpeed * Mathf.Sin(angle + Random.Range(-0.2f, 0.2f));
                var singleSpeedY = baseBulletSpeed * Mathf.Cos(angle + Random.Range(-0.2f, 0.2f));
                LaunchBrick(startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100,
                    new Vector2(singleSpeedX, singleSpeedY), RigidbodyType2D.Kinematic);
                yield return new WaitForSeconds(waitSeconds);

            }
        }

        private IEnumerator Skill7(Vector2 startPosition) {
            // Twelve rays 30° apart, starting at 15°, fired one per 1/30 s; two rings make 24
            // bricks in 0.8 s.
            var baseAngle = 15f * Mathf.Deg2Rad;
            var waitSeconds = 1f / 30;
            for (var i = 0; i < 2; i++) {
                for (var a = 0; a < 12; a++) {
                    LaunchBrick(startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(baseBulletSpeed * Mathf.Sin((1 + a * 2) * baseAngle), baseBulletSpeed * Mathf.Cos((1 + a * 2) * baseAngle)), RigidbodyType2D.Kinematic);
                    yield return new WaitForSeconds(waitSeconds);

                }
            }
        }

        private IEnumerator Skill8(Vector2 targetPosition) {
            var targetX = targetPosition.x;
            // Clamping keeps the dash inside [minX, maxX] even when the carriage is further out.
            if (targetPosition.x < minX) {
                targetX = minX;
            }
            else if (targetPosition.x > maxX) {
                targetX = maxX;
            }
            this.transform.DOLocalMoveX(targetX, 0.2f);
            yield return new WaitForSeconds(0.2f);
            flashBG.gameObject.SetActive(true);
            DOTween.Sequence()
                .Append(flashBG.DOFade(1f, 0.2f))
                .Append(flashBG.DOFade(0.1f, 0.2f))
                .SetLoops(2);
            yield return new WaitForSeconds(0.8f);
            flashBG.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            // The return height is read before the dive starts, so the boss comes back to where it
            // was after the dash.
            DOTween.Sequence()
                .Append(this.transform.DOLocalMoveY(-screenSize.y / 2f + 300, 0.2f))
                .AppendInterval(1f)
                .Append(this.transform.DOLocalMoveY(this.transform.localPosition.y, 1));

        }


        private void LaunchBrick(Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed, RigidbodyType2D rbType = RigidbodyType2D.Dynamic) {
            // If rand.Next(10) returns 0 a golden brick is launched instead; for a 0–9 draw, that
            // is one call in ten.
            if (rand.Next(10) != 0) {
                LaunchNormalBrick(position, initialNumber, splitCount, brickSize,
                initialSpeed, rbType);
            } else {
                LaunchGoldenBrick(position, initialNumber, splitCount, brickSize,
               initialSpeed);
            }
        }

        /// <summary>
        /// Golden bricks keep the caller's brickSize but always get a Kinematic body, typed Diamond
        /// with the Golden plane type.
        /// </summary>
        private void LaunchGoldenBrick(Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed) {
            var brick = TrashMan.spawn(BelmeRixViewConst.PlaneGoldenBrick, position);

            // worldPositionStays is false, so the spawn coordinates stay as local values under the
            // brick launcher.
            brick.transform.SetParent(MonoSingleton<CNBBrickLauncher>.Instance.transform, false);
            var cnbBrickBase = brick.GetComponent<CNBPlaneBrick>();

            var initialData = new CNBRoot.CNBBrickBase.CNBBrickBaseInfo() {
                BrickType = CNBRoot.CNBBrickBase.CNBBrickType.Diamond,
                InitialNumber = initialNumber,
                SplitCount = splitCount,
                PlaneBrickTypeType = CNBRoot.CNBBrickBase.CNBPlaneBrickType.Golden,
                BrickSizeNum = brickSize // ***方块尺寸，时刻保持为100方便计算和外层容器resize
            };
            cnbBrickBase.Launch(initialData, initialSpeed, false, RigidbodyType2D.Kinematic);
        }
    }
}
