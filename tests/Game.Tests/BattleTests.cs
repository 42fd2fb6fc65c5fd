using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BattleTests {
    // A unit's walk to the battle stage, which every stage ability waits on: the mover reports
    // arrival once the unit is close, and further steps set it exactly on the stage, hop gone.
    [Fact]
    public void UnitWalkingToTheStageArrivesAndEndsExactlyOnIt() {
        FrameLoop.Reset();
        new GameObject("BattleStage");
        Vector3 start = new Vector3(10f, 0f, 0f);
        GameObject unit = new GameObject("unit");
        unit.transform.position = start;

        int frames = 0;
        bool arrived = false;
        while (!arrived && frames++ < 300) {
            FrameLoop.RunFrame();
            arrived = UnitMover.GetInstance().MoveToLocation(unit, Vector3.zero, 1f, start);
        }
        Assert.True(arrived);
        Assert.True(new Vector2(unit.transform.position.x, unit.transform.position.z).magnitude < 3f);

        for (int i = 0; i < 300 && !unit.transform.position.Equals(Vector3.zero); i++) {
            FrameLoop.RunFrame();
            UnitMover.GetInstance().MoveToLocation(unit, Vector3.zero, 1f, start);
        }
        Assert.Equal(Vector3.zero, unit.transform.position);
    }
}
