using System;
using System.Reflection;
using BelmeRix;
using CNBView;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzBossDebug
{
    private readonly ITestOutputHelper output;
    public ZzBossDebug(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void Boss()
    {
        using (GameRun game = new GameRun())
        {
            game.Until(() => GameRun.Find<CNBHomeView>() != null);
            game.Seconds(1f);
            int lv = int.Parse(Environment.GetEnvironmentVariable("LEVEL") ?? "5");
            CNBData.BelmeRixData.Instance.GameLevel = lv;
            EngineHost.Click("MapBtn");
            game.Seconds(1f);
            EngineHost.Click("Level" + lv);
            game.Until(() => BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Gaming, 10);
            game.Seconds(3);
            var mode = CNBBrickLauncher.Instance.GetComponent<BelmeRixMode.CNBPlaneMode>();
            mode.StopLaunch();
            mode.ClearScene();
            typeof(BelmeRixMode.CNBPlaneMode).GetMethod("StartShowBoss", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mode, null);
            for (int i = 0; i < 60; i++)
            {
                CNBGunCarriage.Instance.ChangeLayer(15);
                game.Seconds(0.5f);
                var c = BelmeRixController.Instance;
                var bl = CNBBrickLauncher.Instance.transform;
                string s = "";
                for (int k = 0; k < bl.childCount; k++) { var t = bl.GetChild(k); s += t.name.Replace("CNBPlane", "") + "@" + (int)t.localPosition.x + ":" + (int)t.localPosition.y + "/" + t.gameObject.layer + "#" + (int)t.GetComponent<CNBRoot.CNBBrickBase>()._curNumber + ","; }
                output.WriteLine($"t={i * 0.5f} st={c.CurGameStatus} prog={c.CurUpGradeProcess:F2} " + s);
                if (i == 12) output.WriteLine(game.Screen());
            }
        }
    }
}
