using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartRunsTwoMinutesAndQuitsWithoutErrors()
    {
        Start.Launch(typeof(StartTests), nameof(RunTwoMinutes), Start.NewDataPath());
    }

    private static void RunTwoMinutes(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(120f);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }
}
