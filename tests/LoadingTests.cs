using CNBView;
using UnityEngine;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void TheStartOpensTheLoadingViewAndItsBarGrows()
    {
        using (GameRun game = new GameRun())
        {
            game.Seconds(0.1f);
            Assert.NotNull(GameRun.Find<CNBLoadingView>());
            RectTransform process = (RectTransform)GameObject.Find("Process").transform;
            float width = process.sizeDelta.x;
            game.Seconds(0.1f);
            Assert.True(process.sizeDelta.x > width);
        }
    }
}
