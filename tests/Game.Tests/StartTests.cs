using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainSceneRunsTwoMinutesAndQuitsWithoutErrors()
    {
        using (var run = new GameRun())
        {
            Assert.NotNull(UIMainCanvas.instance);
            PlayerLoop.Advance(120f, 0.1f);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }
}
