/*
 * Runs a boss that slides into view and then loops through attack patterns, firing bricks from its
 * mouth toward the gun carriage. Awake sets the doShow and doStartAttack delegates, and doShow's
 * entry tween ends by invoking doStartAttack, which starts Action. Each Action cycle starts one
 * randomly chosen skill coroutine and lets it run during a fixed wait. It then hides the mouth and
 * moves the boss before the next cycle. Skills build velocities from baseBulletSpeed and pass
 * bricks to LaunchNormalBrick or to LaunchBrick, which here picks between a normal brick and a
 * stone brick.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CNBRoot;

namespace BelmeRix {
    public class CNBPlaneBoss001 : CNBPlaneBoss {
        /// <summary>
        /// Shown while a skill fires and hidden between cycles; its position, converted into the
        /// parent's local space, is the launch point for the aimed skills and for MakeBalls.
        /// </summary>
        private GameObject mouth;
        /// <summary>
        /// Warning overlay that Skill8 fades in and out; the entry callback hides it before the
        /// first attack.
        /// </summary>
        private Image flashBG;
        /// <summary>
        /// Passed to GetSinglePlaneScoreByPart to get the initial number of every brick this boss
        /// launches.
        /// </summary>
        private int basePart = 3;
        /// <summary>
        /// base.Awake runs before _allObjects is read, then both delegates are set; doShow ends by
        /// invoking doStartAttack, so only doShow needs to be triggered.
        /// </summary>
        private void Awake() {
            base.Awake();
            this.flashBG = this._allObjects["FlashBG"].GetComponent<Image>();
            this.mouth = this._allObjects["MouthOpen"];
            this.doShow = () => {
                 mouth.SetActive(false);
                // The boss rises to one sixth of the screen height in 1 s and then holds for 0.8
                // s, so the layer change, canAttack and the first attack all come about 1.8 s
                // after doShow starts.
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
            this.CurBossIndex = "001";
        }

        /// <summary>
        /// Each pass takes 1 s, then 0.5 s, then attackWaitSeconds. The skill coroutine is started
        /// but not awaited, so its launches must fit in the first 1 s. Skill2's last volley comes
        /// at 0.75 s, and Skill3's and Skill4's at 0.5 s. activeSelf is checked only once per pass.
        /// </summary>
        private IEnumerator Action() {
            while (this.gameObject.activeSelf) {
                this.mouth.SetActive(true);
                // Both points are taken in the boss's parent space, so direction is the
                // mouth-to-carriage vector within that one space.
                Vector2 targetPosition = this.transform.parent.InverseTransformPoint(MonoSingleton<CNBGunCarriage>.Instance.transform.position);
                Vector2 startPosition = this.transform.parent.InverseTransformPoint(this.mouth.transform.position);
                Vector2 direction = targetPosition - startPosition;
                // Atan2 gets x first, so angle is measured from +Y toward +X and skills rebuild
                // velocity as (sin, cos). For example, a target straight below gives direction (0,
                // -d), angle π, and velocity (0, -baseBulletSpeed).
                var angle = Mathf.Atan2(direction.x, direction.y);
                var waitSeconds = 1f;
                // startPosition and angle are captured once per cycle, so every brick of the
                // chosen skill leaves from this point along this aim.
                switch(rand.Next(3)){
                    case 0:
                        currentAttack = StartCoroutine(this.Skill2(startPosition, angle));
                    break;
                    case 1:
                        currentAttack = StartCoroutine(this.Skill3(startPosition, angle));
                    break;
                    case 2:
                        currentAttack = StartCoroutine(this.Skill4(startPosition));
                    break;
                }
                yield return new WaitForSeconds(waitSeconds);
                this.mouth.SetActive(false);
                yield return new WaitForSeconds(0.5f);
                this.MoveToRandomPoint();
                yield return new WaitForSeconds(attackWaitSeconds);
            }
        }

        /// <summary>
        /// Fires five normal bricks straight along the aim, 0.2 s apart, so the burst spans 0.8 s.
        /// </summary>
        private IEnumerator Skill1(Vector2 startPosition, float angle) {
            var singleSpeedX = baseBulletSpeed * Mathf.Sin(angle);
            var singleSpeedY = baseBulletSpeed * Mathf.Cos(angle);
            for (var i = 0; i < 5; i++) {
                LaunchNormalBrick(startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100,
                    new Vector2(singleSpeedX, singleSpeedY), RigidbodyType2D.Kinematic);
                yield return new WaitForSeconds(0.2f);

            }
        }
        /// <summary>
        /// 扇形随机石头砖
        /// </summary>
        private IEnumerator Skill2(Vector2 startPosition, float angle) {
            // The three directions are the aim and 0.5 rad (about 28.6°) to either side; four
            // volleys 0.25 s apart give 12 bricks.
            var singleSpeedX = baseBulletSpeed * Mathf.Sin(angle);
            var singleSpeedY = baseBulletSpeed * Mathf.Cos(angle);

            var singleSpeedX1 = baseBulletSpeed * Mathf.Sin(angle + 0.5f);
            var singleSpeedY1 = baseBulletSpeed * Mathf.Cos(angle + 0.5f);

            var singleSpeedX2 = baseBulletSpeed * Mathf.Sin(angle - 0.5f);
            var singleSpeedY2 = baseBulletSpeed * Mathf.Cos(angle - 0.5f);

            // Drawn once per skill, so every brick in the pattern is the same kind, normal or
            // stone.
            var isNormal = rand.Next(2) == 0;
            for (var i = 0; i < 4; i++) {
                this.LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(singleSpeedX, singleSpeedY), RigidbodyType2D.Kinematic);
                this.LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(singleSpeedX1, singleSpeedY1), RigidbodyType2D.Kinematic);
                this.LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(singleSpeedX2, singleSpeedY2), RigidbodyType2D.Kinematic);
                yield return new WaitForSeconds(0.25f);

            }

        }
        /// <summary>
        /// 扇形随机石头砖（大扇形，易连击）
        /// </summary>
        private IEnumerator Skill3(Vector2 startPosition, float angle) {
            // Five directions at 0, ±0.5 and ±1 rad around the aim cover a 2 rad (about 115°)
            // spread; two volleys 0.5 s apart give 10 bricks.
            var singleSpeedX = baseBulletSpeed * Mathf.Sin(angle);
            var singleSpeedY = baseBulletSpeed * Mathf.Cos(angle);

            var singleSpeedX1 = baseBulletSpeed * Mathf.Sin(angle + 0.5f);
            var singleSpeedY1 = baseBulletSpeed * Mathf.Cos(angle + 0.5f);

            var singleSpeedX2 = baseBulletSpeed * Mathf.Sin(angle + 1);
            var singleSpeedY2 = baseBulletSpeed * Mathf.Cos(angle + 1);

            var singleSpeedX3 = baseBulletSpeed * Mathf.Sin(angle - 0.5f);
            var singleSpeedY3 = baseBulletSpeed * Mathf.Cos(angle - 0.5f);

            var singleSpeedX4 = baseBulletSpeed * Mathf.Sin(angle - 1);
            var singleSpeedY4 = baseBulletSpeed * Mathf.Cos(angle - 1);

            var isNormal = rand.Next(2) == 0;
            for (var i = 0; i < 2; i++) {
                this.LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(singleSpeedX, singleSpeedY), RigidbodyType2D.Kinematic);
                this.LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(singleSpeedX1, singleSpeedY1), RigidbodyType2D.Kinematic);
                this.LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(singleSpeedX2, singleSpeedY2), RigidbodyType2D.Kinematic);
                this.LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(singleSpeedX3, singleSpeedY3), RigidbodyType2D.Kinematic);
                this.LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(singleSpeedX4, singleSpeedY4), RigidbodyType2D.Kinematic);
                yield return new WaitForSeconds(0.5f);
            }

        }
        private IEnumerator Skill4(Vector2 startPosition) {
            // Not aimed at the player. Ray a uses (1 + 2a) × 22.5°, giving 22.5°, 67.5° and so on
            // up to 337.5°: eight rays 45° apart, none on an axis. Two rings 0.5 s apart give 16
            // bricks.
            var baseAngle = 22.5f * Mathf.Deg2Rad;
            var isNormal = rand.Next(2) == 0;
            for (var i = 0; i < 2; i++) {
                for (var a = 0; a < 8; a++) {
                    LaunchBrick(isNormal, startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(baseBulletSpeed * Mathf.Sin((1 + a * 2) * baseAngle), baseBulletSpeed * Mathf.Cos((1 + a * 2) * baseAngle)), RigidbodyType2D.Kinematic);
                }
                yield return new WaitForSeconds(0.5f);
            }

        }

        private IEnumerator Skill5(Vector2 startPosition, float angle) {
            var brickNum = rand.Next(8, 11);
            // The gap is 1/brickNum, so the burst lasts about one second whatever the count; for
            // example, 8 bricks are 0.125 s apart.
            var waitSeconds = 1f / brickNum;
            for (var i = 0; i < brickNum; i++) {
                // X and Y each draw their own offset in [-0.2, 0.2] rad, so the spray wobbles
                // around the aim instead of following one exact angle.
                var singleSpeedX = baseBulletSpeed * Mathf.Sin(angle + Random.Range(-0.2f, 0.2f));
                var singleSpeedY = baseBulletSpeed * Mathf.Cos(angle + Random.Range(-0.2f, 0.2f));
                LaunchNormalBrick(startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100,
                    new Vector2(singleSpeedX, singleSpeedY), RigidbodyType2D.Kinematic);
                yield return new WaitForSeconds(waitSeconds);

            }
        }

        private IEnumerator Skill6() {
            // All three moves read localPosition when the sequence is built. The boss goes up 100,
            // down to 100 below its start, then back. Each loop lasts 0.4 s, and two loops match
            // the 0.8 s wait that follows.
            DOTween.Sequence()
                .Append(this.transform.DOLocalMove(new Vector2(
                    this.transform.localPosition.x,
                    this.transform.localPosition.y + 100), 0.1f))
                .Append(this.transform.DOLocalMove(
                    new Vector2(this.transform.localPosition.x,
                        this.transform.localPosition.y - 100), 0.2f))
                .Append(this.transform.DOLocalMove(
                    this.transform.localPosition, 0.1f))
                .SetLoops(2);

            yield return new WaitForSeconds(0.8f);

            // Columns at e × width/5 for e from -2 to 2 put five bricks across the screen. They
            // spawn 100 above half the screen height, fall straight down at size 60, and come in
            // five rows 0.2 s apart.
            var xPosStart = screenSize.x / 5f;
            for (var i = 0; i < 5; i++) {
                for (var e = -2; e < 3; e++) {
                    LaunchNormalBrick(new Vector2(e * xPosStart, screenSize.y / 2f + 100), BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 60,
                        new Vector2(0, -baseBulletSpeed), RigidbodyType2D.Kinematic);
                }

                yield return new WaitForSeconds(0.2f);
            }
        }

        private IEnumerator Skill7(Vector2 startPosition) {
            // Twelve rays at 15°, 45° and so on to 345° are fired one at a time, 1/30 s apart, so
            // each ring sweeps round in 0.4 s; two rings make 24 bricks.
            var baseAngle = 15f * Mathf.Deg2Rad;
            var waitSeconds = 1f / 30;
            for (var i = 0; i < 2; i++) {
                for (var a = 0; a < 12; a++) {
                    LaunchNormalBrick(startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100, new Vector2(baseBulletSpeed * Mathf.Sin((1 + a * 2) * baseAngle), baseBulletSpeed * Mathf.Cos((1 + a * 2) * baseAngle)), RigidbodyType2D.Kinematic);
                    yield return new WaitForSeconds(waitSeconds);

                }
            }
        }

        private IEnumerator Skill8(Vector2 targetPosition) {
            // The target x is clamped to [minX, maxX] so the dash stays within the boss's
            // horizontal range.
            var targetX = targetPosition.x;
            if (targetPosition.x < minX) {
                targetX = minX;
            }
            else if (targetPosition.x > maxX) {
                targetX = maxX;
            }
            this.transform.DOLocalMoveX(targetX, 0.2f);
            yield return new WaitForSeconds(0.2f);
            // Each fade pair takes 0.4 s, and two loops fill the 0.8 s wait before the overlay is
            // hidden.
            flashBG.gameObject.SetActive(true);
            DOTween.Sequence()
                .Append(flashBG.DOFade(1f, 0.2f))
                .Append(flashBG.DOFade(0.1f, 0.2f))
                .SetLoops(2);
            yield return new WaitForSeconds(0.8f);
            flashBG.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            // The return tween reads localPosition.y now, before the dive, so the boss comes back
            // to its pre-dive height. The coroutine ends at 1.2 s while this 2.2 s sequence is
            // still running.
            DOTween.Sequence()
                .Append(this.transform.DOLocalMoveY(-screenSize.y / 2f + 300, 0.2f))
                .AppendInterval(1f)
                .Append(this.transform.DOLocalMoveY(this.transform.localPosition.y, 1));

        }
        private IEnumerator Skill9() {
            // With minX = -300 and maxX = 300, the stops are -300, -100, 100, 300, 100, -100,
            // -300. Each MakeBalls starts as its 0.2 s move begins, so its first brick takes the
            // mouth's position from before the move.
            this.transform.DOLocalMove(new Vector2(minX, screenSize.y / 4f), 0.2f);
            yield return new WaitForSeconds(0.2f);
            this.transform.DOLocalMoveX(((minX - maxX) / 6), 0.2f).SetEase(Ease.Linear);
            StartCoroutine(MakeBalls(3, this.transform.parent.InverseTransformPoint(mouth.transform.position)));
            yield return new WaitForSeconds(0.5f);
            this.transform.DOLocalMoveX(((maxX - minX) / 6), 0.2f).SetEase(Ease.Linear);
            StartCoroutine(MakeBalls(3, this.transform.parent.InverseTransformPoint(mouth.transform.position)));
            yield return new WaitForSeconds(0.5f);
            this.transform.DOLocalMoveX(maxX, 0.2f).SetEase(Ease.Linear);
            StartCoroutine(MakeBalls(3, this.transform.parent.InverseTransformPoint(mouth.transform.position)));
            yield return new WaitForSeconds(0.5f);
            this.transform.DOLocalMoveX(((maxX - minX) / 6), 0.2f).SetEase(Ease.Linear);
            // On the way back add is false, so the three bricks spread leftward from the mouth
            // instead of rightward.
            StartCoroutine(MakeBalls(3, this.transform.parent.InverseTransformPoint(mouth.transform.position), false));
            yield return new WaitForSeconds(0.5f);
            this.transform.DOLocalMoveX(((minX - maxX) / 6), 0.2f).SetEase(Ease.Linear);
            StartCoroutine(MakeBalls(3, this.transform.parent.InverseTransformPoint(mouth.transform.position), false));
            yield return new WaitForSeconds(0.5f);
            this.transform.DOLocalMoveX(minX, 0.2f).SetEase(Ease.Linear);
            StartCoroutine(MakeBalls(3, this.transform.parent.InverseTransformPoint(mouth.transform.position), false));
            yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator Skill10(Vector2 startPosition) {
            // Five pairs, 0.2 s apart: one brick goes down-left and one down-right at 45°,
            // launched with a Dynamic body unlike the other skills.
            for (var i = 0; i < 5; i++) {
                for (var a = 0; a < 2; a++) {
                    LaunchNormalBrick(startPosition, BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100,
                        new Vector2((a == 0 ? -1 : 1) * baseBulletSpeed, -baseBulletSpeed), RigidbodyType2D.Dynamic);

                }
                yield return new WaitForSeconds(0.2f);
            }
        }

        private IEnumerator Skill11() {
            // The boss centres in 0.2 s and is given 0.5 s for it. Then _rb.velocity is set to
            // (baseBulletSpeed, -baseBulletSpeed/2) for 4 s before being zeroed.
            this.transform.DOLocalMove(new Vector2(0, screenSize.y / 4f), 0.2f);
            yield return new WaitForSeconds(0.5f);
            _rb.velocity = new Vector2(baseBulletSpeed, -baseBulletSpeed / 2);
            yield return new WaitForSeconds(4f);
            _rb.velocity = new Vector2(0, 0);
        }


        /// <summary>
        /// Launches one brick per frame, offset 100 units per index from startPos.x (0, 100, 200
        /// with add). y is re-read from the mouth each frame, so the bricks follow the boss while
        /// it moves.
        /// </summary>
        private IEnumerator MakeBalls(int num, Vector2 startPos, bool add = true) {
            for (var n = 0; n < num; n++) {
                LaunchNormalBrick(
                    new Vector2(startPos.x + (add ? n * 100 : -n * 100), this.transform.parent.InverseTransformPoint(mouth.transform.position).y), BelmeRixDataSetting.GetSinglePlaneScoreByPart(basePart), 1, 100,
                    new Vector2(0, -baseBulletSpeed), RigidbodyType2D.Kinematic);
                yield return null;
            }
        }

        /// <summary>
        /// Sends the brick to LaunchNormalBrick or LaunchStoneBrick. The stone path takes neither
        /// brickSize nor rbType.
        /// </summary>
        private void LaunchBrick(bool isNormal, Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed, RigidbodyType2D rbType = RigidbodyType2D.Dynamic) {
            if (isNormal) {
                LaunchNormalBrick(position, initialNumber, splitCount, brickSize,
                initialSpeed, rbType);
            } else {
                LaunchStoneBrick(position, initialNumber, splitCount, brickSize,
               initialSpeed);
            }
        }

        private void LaunchStoneBrick(Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed) {
            // Spawned through TrashMan and then parented under the brick launcher with
            // worldPositionStays false, so the transform keeps its local values instead of its
            // world placement.
            var brick = TrashMan.spawn(BelmeRixViewConst.PlaneStoneBrick, position);

            brick.transform.SetParent(MonoSingleton<CNBBrickLauncher>.Instance.transform, false);
            var cnbBrickBase = brick.GetComponent<CNBPlaneBrick>();

            var initialData = new CNBRoot.CNBBrickBase.CNBBrickBaseInfo() {
                BrickType = CNBRoot.CNBBrickBase.CNBBrickType.Ball,
                InitialNumber = initialNumber,
                SplitCount = splitCount,
                PlaneBrickTypeType = CNBRoot.CNBBrickBase.CNBPlaneBrickType.Stone,
                BrickSizeNum = 100// ***方块尺寸，时刻保持为100方便计算和外层容器resize
            };
            // Always launched on a Kinematic body at size 100, typed Ball with the Stone plane
            // type.
            cnbBrickBase.Launch(initialData, initialSpeed, false, RigidbodyType2D.Kinematic);
        }
    }
}
