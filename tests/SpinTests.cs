/*
 * Checks the spin manager's store of video spins and its order of spin types. The store's count
 * comes back after a cool-down measured from a time saved in prefs, which the tests backdate to
 * skip the wait.
 */
using System.Collections.Generic;
using CNBData;
using Xunit;
using Spin = CNBData.CNBSpinDataManager.SpinWeightType;

public class SpinTests
{
    [Fact]
    public void AVideoSpinTakenFromAFullStoreComesBackAfterTheCoolDown()
    {
        using (GameRun game = new GameRun())
        {
            game.Seconds(0.1f);
            CNBSpinDataManager spin = CNBSpinDataManager.Instance;
            // At start the store is full: no spin is ready and the next video spin time is -1.
            Assert.False(spin.SpinIsReady());
            Assert.Equal(-1, spin.NextVideoSpinTime());
            spin.CurRemainVideoSpinTimes--;
            // Taking one starts a 14400 s (four hours) count; the range allows for a few seconds
            // passing.
            Assert.InRange(spin.NextVideoSpinTime(), 14398, 14400);
            // Four hours and a bit since the spin was taken.
            CNBPrefsHelper.Instance.SaveValue("UNITY_CNB_PLAY_VIDEO_SPIN_TIME", (TimeUtils.GetCurrentUTSeconds() - 14500).ToString());
            // With the saved time backdated by 14500 s, a refresh refills the store to 3 and
            // clears the count.
            spin.RefreshSpinCountDown();
            Assert.Equal(3, spin.CurRemainVideoSpinTimes);
            Assert.Equal(-1, spin.NextVideoSpinTime());
        }
    }

    [Fact]
    public void AStoreStillShortAfterWholeCoolDownsCountsTheNextSpinFromWhatIsLeft()
    {
        using (GameRun game = new GameRun())
        {
            game.Seconds(0.1f);
            CNBSpinDataManager spin = CNBSpinDataManager.Instance;
            spin.CurRemainVideoSpinTimes--;
            spin.CurRemainVideoSpinTimes--;
            // Four hours and a bit since the first spin was taken: one comes back, one is still missing.
            CNBPrefsHelper.Instance.SaveValue("UNITY_CNB_PLAY_VIDEO_SPIN_TIME", (TimeUtils.GetCurrentUTSeconds() - 14500).ToString());
            // The next spin is 14400 − 100 = 14300 s away, since 100 s of the next cool-down have
            // already passed. Reading it also restores the count to 2 without
            // RefreshSpinCountDown.
            Assert.InRange(spin.NextVideoSpinTime(), 14298, 14300);
            Assert.Equal(2, spin.CurRemainVideoSpinTimes);
        }
    }

    [Fact]
    public void SpinTypesRunTheFixedOnesOnceThenThreeNormalAndASpecial()
    {
        using (GameRun game = new GameRun())
        {
            game.Seconds(0.1f);
            List<Spin> seen = new List<Spin>();
            // Eleven reads, each followed by UpdateCurSpinType: the three fixed types come once,
            // then Normal three times and Special, repeating.
            for (int i = 0; i < 11; i++)
            {
                seen.Add(CNBSpinDataManager.Instance.CurSpinType());
                CNBSpinDataManager.Instance.UpdateCurSpinType();
            }
            Assert.Equal(new[] { Spin.FixDoubleFireSpeed, Spin.FixDoubleCoins, Spin.FixMagnetForce, Spin.Normal, Spin.Normal,
                Spin.Normal, Spin.Special, Spin.Normal, Spin.Normal, Spin.Normal, Spin.Special }, seen);
        }
    }
}
