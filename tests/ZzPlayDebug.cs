using System;
using System.Linq;
using BelmeRix;
using CNBView;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzPlayDebug
{
    private readonly ITestOutputHelper output;
    public ZzPlayDebug(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void Debug()
    {
        using (GameRun game = new GameRun())
        {
            game.Until(() => GameRun.Find<CNBHomeView>() != null);
            game.Seconds(1f);
            int lv = int.Parse(Environment.GetEnvironmentVariable("LEVEL") ?? "1");
            CNBData.BelmeRixData.Instance.GameLevel = lv;
            EngineHost.Click("MapBtn");
            game.Seconds(1f);
            EngineHost.Click("Level" + lv);
            game.Until(() => BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Gaming, 10);
            EngineHost.Touch(540, 400);
            for (int i = 0; i < 400; i++)
            {
                for (int f = 0; f < 30; f++)
                {
                    var bl = CNBBrickLauncher.Instance.transform;
                    Transform low = null;
                    for (int k = 0; k < bl.childCount; k++) { var t = bl.GetChild(k); if (t.localPosition.y > -300 && t.localPosition.y < 900 && (low == null || t.localPosition.y < low.localPosition.y)) low = t; }
                    if (low != null) EngineHost.Drag(540 + low.localPosition.x, 200);
                    if (Environment.GetEnvironmentVariable("INV") == "1") CNBGunCarriage.Instance.ChangeLayer(15);
                    var before = new System.Collections.Generic.Dictionary<Transform, Vector3>();
                    for (int k = 0; k < bl.childCount; k++) before[bl.GetChild(k)] = bl.GetChild(k).localPosition;
                    EngineHost.RunFrames(1);
                    for (int k = 0; k < bl.childCount; k++) { var t = bl.GetChild(k); if (before.ContainsKey(t) && ((Mathf.Abs(t.localPosition.x) > 600 && Mathf.Abs(before[t].x) <= 600) || (t.localPosition.y < -1470 && before[t].y >= -1470)) && before.ContainsKey(t)) { var b = t.GetComponent<CNBRoot.CNBBrickBase>(); output.WriteLine($"ESCAPE {t.name} {before[t].x:F0},{before[t].y:F0} -> {t.localPosition.x:F0},{t.localPosition.y:F0} v={t.GetComponent<Rigidbody2D>().velocity.x:F1},{t.GetComponent<Rigidbody2D>().velocity.y:F1} split={b.CurBrickInfo.SplitCount} size={b.CurBrickInfo.BrickSizeNum} scale={t.localScale.x:F2} layer={t.gameObject.layer}"); } }
                }
                var c = BelmeRixController.Instance;
                var gc = CNBGunCarriage.Instance.transform;
                output.WriteLine($"t={i * 0.5f + 0.5f} st={c.CurGameStatus} ts={Time.timeScale} score={c.CurScore} prog={c.CurUpGradeProcess:F2} coin={c.CurCoin} bricks={CNBBrickLauncher.Instance.transform.childCount} bullets={CNBBulletLauncher.Instance.transform.childCount} plane={gc.localPosition.x:F0},{gc.localPosition.y:F0} layer={gc.GetChild(0).gameObject.layer} " +
                    string.Join(",", Enumerable.Range(0, CNBBrickLauncher.Instance.transform.childCount).Select(k => CNBBrickLauncher.Instance.transform.GetChild(k)).Select(t => t.name.Replace("CNBPlane", "") + "@" + (int)t.localPosition.x + ":" + (int)t.localPosition.y + "/" + t.gameObject.layer)));
                if (c.CurGameStatus != BelmeRixStatus.Gaming) { game.Seconds(5); output.WriteLine(game.Screen()); break; }
            }
        }
    }
}
