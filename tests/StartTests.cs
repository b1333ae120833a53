using PlayerStandIn;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartBuildsTheSceneAndStageManagerShowsTheLoginStage()
    {
        TestGame.Start();
        Assert.NotNull(GameObject.Find("StageManager"));
        // Before any frame runs the login stage is still inactive; only the fade's end shows it.
        Assert.False(StageManager.Inst.loginStage.gameObject.activeSelf);
        TestGame.Run(0.6f);     // StageManager's Start changes to the login stage after its fade
        Assert.StartsWith("stage: LoginStage", Session.Show());
    }
}
