/*
 * Checks that drags turn the player's yaw and the camera's pitch and yaw, and that opening a door
 * places the ragdoll once.
 */
using Xunit;

public class LookAndDoorTests : SceneTest
{
    [Fact]
    public void DraggingTheMouseWithSpaceHeldTurnsTheViewFromWhereItWas()
    {
        // 300 pixels right and 200 up from where Space went down give yaw 30 and pitch 20, so one
        // degree per ten pixels.
        Run("hold Space", "mouse 640 360", "wait 0.1", "mouse 940 160", "wait 0.1");
        Angles("Player", 0, 30);
        Angles("Main Camera", 20, 30);

        // The new hold starts from the current view, so 100 pixels add 10 degrees to the earlier
        // 30.
        Run("release Space", "mouse 0 0", "wait 0.1", "hold Space", "wait 0.1", "mouse 100 0", "wait 0.1");
        Angles("Player", 0, 40);
        Angles("Main Camera", 20, 40);

        // With the flag set, only the camera turns: its yaw reaches 50 while the player stays at
        // 40.
        Of<PlayerManager>("Player").fullCameraController = true;
        Run("mouse 200 0", "wait 0.1");
        Angles("Player", 0, 40);
        Angles("Main Camera", 20, 50);
    }

    [Fact]
    public void PitchPastEightyDegreesEitherWayIsNotTaken()
    {
        Run("hold Space", "mouse 640 360", "wait 0.1", "mouse 640 -340", "wait 0.1");
        Angles("Main Camera", 70, 0);
        // This move would reach pitch 90, past the limit, so the camera keeps 70.
        Run("mouse 640 -540", "wait 0.1");
        Angles("Main Camera", 70, 0);
        // 1060 is 700 pixels below the start, which is pitch -70, reported by eulerAngles as 290.
        Run("mouse 640 1060", "wait 0.1");
        Angles("Main Camera", 290, 0);
        Run("mouse 640 1260", "wait 0.1");
        Angles("Main Camera", 290, 0);
    }

    [Fact]
    public void AFingerOnTheRightHalfTurnsTheViewUntilItCrossesToTheLeft()
    {
        Run("touch 900 360", "wait 0.1", "touch 1200 160", "wait 0.1");
        Angles("Player", 0, 30);
        Angles("Main Camera", 20, 30);

        // At x 500 the finger is left of the 640 midpoint, so this move is not applied.
        Run("touch 500 160", "wait 0.1");
        Angles("Player", 0, 30);

        Run("lift", "wait 0.1", "touch 700 360", "wait 0.1", "touch 800 360", "wait 0.1");
        Angles("Player", 0, 40);
    }

    [Fact]
    public void AFingerThatStartsOnTheLeftHalfTurnsNothing()
    {
        Run("touch 300 360", "wait 0.1", "touch 1200 100", "wait 0.1");
        Angles("Player", 0, 0);
        Angles("Main Camera", 0, 0);
    }

    [Fact]
    public void OpeningADoorShowsTheRagdollThereOnce()
    {
        Run("tap RightDoor");
        Assert.False(Get("Ragdoll").activeSelf);
        Run("wait 0.034");
        Assert.True(Get("Ragdoll").activeSelf);
        Assert.Equal(Get("RightPos").transform.position, Get("Ragdoll").transform.position);
        Assert.Null(Of<RagdollBagScreamer>("Screamer"));

        // The later left door leaves the ragdoll where it is, and the second tap on the right door
        // closes that door.
        Run("tap LeftDoor", "wait 0.1", "tap RightDoor");
        Assert.Equal(Get("RightPos").transform.position, Get("Ragdoll").transform.position);
        Assert.Equal(DoorManager.DoorState.Closed, Of<DoorManager>("RightDoor").DoorStatus());
    }

    [Fact]
    public void WhenBothDoorsOpenInOneFrameTheLeftWins()
    {
        // Both taps come before a single frame runs.
        Run("tap RightDoor", "tap LeftDoor", "wait 0.034");
        Assert.Equal(Get("LeftPos").transform.position, Get("Ragdoll").transform.position);
    }
}
