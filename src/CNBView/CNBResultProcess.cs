/*
 * Draws the result-screen progress bar over a block of 15 levels. Level labels sit at block
 * positions 1, 5, 10 and 15, and diamond rewards sit at 5, 10 and 15 and are marked when reached.
 * GameOverResult shows a static bar for the played level. OnLevelUp instead sets up an animation
 * from the stored level, and falls back to GameOverResult when no new level was reached.
 * MoveProcessWhenLevelUp must follow OnLevelUp: it moves the bar forward one fifteenth and, when
 * it lands on 5, 10 or 15, plays the reward and adds diamonds.
 */
using UnityEngine;
using UnityEngine.UI;
using CNBUtil;
using DG.Tweening;

namespace CNBView
{
    public class CNBResultProcess : MonoBehaviour
    {
        [SerializeField]
        Text level1, level2, level3, level4;
        [SerializeField]
        Text reward2, reward3, reward4;
        [SerializeField]
        Image rewardBg2, rewardBg3, rewardBg4;

        [SerializeField]
        Image process;

        Sprite HasGotRewardBg;

        const string CNB_Result_Process_Bg = "cnb_result_process_select";
        /// <summary>
        /// Block multiple 2 gives labels Lv.31, Lv.35, Lv.40 and Lv.45 and rewards 21, 24 and 27.
        /// The reached-reward sprite is loaded here, so Init must run before any marker is set.
        /// </summary>
        void Init(int curLevelMutiple)
        {
            level1.text = LevelUIFormat(curLevelMutiple * 15 + 1);
            level2.text = LevelUIFormat(curLevelMutiple * 15 + 5);
            level3.text = LevelUIFormat(curLevelMutiple * 15 + 10);
            level4.text = LevelUIFormat(curLevelMutiple * 15 + 15);

            reward2.text = (curLevelMutiple * 9 + 3).ToString();
            reward3.text = (curLevelMutiple * 9 + 6).ToString();
            reward4.text = (curLevelMutiple * 9 + 9).ToString();

            HasGotRewardBg = CNBSpriteLoadHelper.LoadSprite("MainView",CNB_Result_Process_Bg);
        }


        int curLevel;
        float curProcessFillAmount;
        float endProcessFillAmount;

        bool isLevelUpAnimation;

        public void GameOverResult()
        {
            // Level 37 gives multiple 2 and position 7, so the bar fills 7/15, about 0.47.
            int curLevelMutiple = BelmeRix.BelmeRixController.Instance.CurrentGameLevel / 15;
            Init(curLevelMutiple);

            curLevel = BelmeRix.BelmeRixController.Instance.CurrentGameLevel % 15;

            // A marker counts as reached when the position is past it or the stored GameLevel is
            // beyond it in this block. Because the position is at most 14, the last marker depends
            // on GameLevel alone.
            if (curLevel > 4 || CNBData.BelmeRixData.Instance.GameLevel > curLevelMutiple * 15 + 4)
            {
                rewardBg2.sprite = HasGotRewardBg;

                if (curLevel > 9 || CNBData.BelmeRixData.Instance.GameLevel > curLevelMutiple * 15 + 9)
                {
                    rewardBg3.sprite = HasGotRewardBg;

                    if (curLevel > 14 || CNBData.BelmeRixData.Instance.GameLevel > curLevelMutiple * 15 + 14)
                    {
                        rewardBg4.sprite = HasGotRewardBg;
                    }
                }
            }
          
            process.fillAmount = curLevel / 15.0f;
        }

        public void OnLevelUp()
        {
            if(!BelmeRix.BelmeRixController.Instance.IsNewLevel())
            {
                GameOverResult();
                return;
            }

            // Subtracting 1 keeps a level that completes a block inside that block: GameLevel 30
            // gives multiple 1 and position 15, so the bar runs from 14/15 to full.
            int curLevelMutiple = (CNBData.BelmeRixData.Instance.GameLevel - 1) / 15;

            Init(curLevelMutiple);

            isLevelUpAnimation = true;

            curLevel = CNBData.BelmeRixData.Instance.GameLevel % 15 == 0 ? 15 : CNBData.BelmeRixData.Instance.GameLevel % 15;

            curProcessFillAmount = (curLevel - 1) / 15.0f;
            endProcessFillAmount = curLevel / 15.0f;

            process.fillAmount = curProcessFillAmount;

            // Markers are set in advance only once they have been passed. At exactly 5, 10 or 15
            // the marker is left for the reward animation.
            if (curLevel > 5)
            {
                rewardBg2.sprite = HasGotRewardBg;


                if (curLevel > 10)
                {
                    rewardBg3.sprite = HasGotRewardBg;
                }
            }
        }

        public void MoveProcessWhenLevelUp()
        {
            if (!isLevelUpAnimation || !BelmeRix.BelmeRixController.Instance.IsNewLevel())
                return;

            if (curLevel == 5)
            {
                CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessFillAmount, endProcessFillAmount, 0.5f, () =>
                {
                    OnGetLevelReward(rewardBg2);
                });
            }
            else if (curLevel == 10)
            {
                CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessFillAmount, endProcessFillAmount, 0.5f, () =>
                {
                    OnGetLevelReward(rewardBg3);
                });
            }
            else if (curLevel == 15)
            {
                CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessFillAmount, endProcessFillAmount, 0.5f, () =>
                {
                    OnGetLevelReward(rewardBg4);
                });
            }
            else
            {
                CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessFillAmount, endProcessFillAmount, 0.5f, null);
            }
            
        }

        string LevelUIFormat(int level)
        {
            return "Lv." + level;
        }

        void OnGetLevelReward(Image targetIamge)
        {
            CNBCoinAnimationUtil.BlastParticleEffect(targetIamge.transform, () =>
            {
                targetIamge.sprite = HasGotRewardBg;
                // Diamonds equal GameLevel / 5 * 3 in integer math, which matches the reward
                // labels: level 20 pays 12 and level 30 pays 18.
                Singleton<CNBData.CNBDataMananger>.Instance.Diamond += CNBData.BelmeRixData.Instance.GameLevel / 5 * 3;
            }, AnimationType.diamond);
        }
    }
}
