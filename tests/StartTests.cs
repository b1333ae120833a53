using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartBuildsTheSceneAndStageManagerCreatesTheLoginStage()
    {
        TestGame.Start();
        Assert.NotNull(GameObject.Find("StageManager"));
        Assert.NotNull(StageManager.Inst.loginStage);
    }
}
