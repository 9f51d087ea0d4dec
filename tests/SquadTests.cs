/*
 * Drives the squad scene, where soldiers and enemies move toward the goal of their
 * NavMeshMoveAgentInnit. It checks the countdown, the move from waypoint to waypoint, enemy
 * chasing, tap-to-attack and redirect timing. Enemies are found by tag among active objects, and
 * GoalOf reads a soldier's current goal.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SquadTests : SceneTests
{
    private static Transform GoalOf(string soldier) => Get<NavMeshMoveAgentInnit>(soldier).goal;

    [Fact]
    public void TheCountdownShowsAndReloadsSceneZeroAtZero()
    {
        Start("squad", "wait 1");
        // One second in, the text is within half a second of 199999, so the countdown starts near
        // 200000 and falls in seconds.
        Assert.InRange(float.Parse(TextOf("TimerText"), System.Globalization.CultureInfo.InvariantCulture), 199998.5f, 199999.5f);
        ClickerController _before = ClickerController.Instance;
        // Passing zero reloads the scene: the old instance then compares equal to null under
        // Unity's destroyed-object check, and a new Instance exists.
        Run("wait 200000 100000");
        Assert.True(_before == null);
        Assert.NotNull(ClickerController.Instance);
    }

    [Fact]
    public void OnArrivalTheSquadMovesOnAndAnEnemyPerActiveSoldierChasesIt()
    {
        Start("squad");
        Assert.Equal(Engine.Find("Waypoint1").transform, GoalOf("Soldier0"));
        // By 3 seconds the squad has reached Waypoint1 and moves on to Waypoint2, and one enemy
        // per active soldier chases Soldier0 and Soldier1 in that order.
        Run("wait 3");
        Assert.Equal(Engine.Find("Waypoint2").transform, GoalOf("Soldier0"));
        Assert.Equal(Engine.Find("Waypoint2").transform, GoalOf("Soldier1"));
        Transform[] _chased = Engine.activeObjects.Where(_o => _o.tag == "Enemy").Select(_o => _o.GetComponent<NavMeshMoveAgentInnit>().goal).ToArray();
        Assert.Equal(new[] { Engine.Find("Soldier0").transform, Engine.Find("Soldier1").transform }, _chased);
    }

    [Fact]
    public void TappingAnEnemySendsTheActiveSoldiersToIt()
    {
        Start("squad", "wait 3");
        GameObject _enemy = Engine.activeObjects.First(_o => _o.tag == "Enemy");
        Vector3 _at = _enemy.transform.position;
        // Invariant formatting keeps a dot as the decimal separator in the tap coordinates.
        Run(System.FormattableString.Invariant($"tap {_at.x} {_at.z}"));
        Assert.Equal(_enemy.transform, GoalOf("Soldier0"));
        Assert.Equal(_enemy.transform, GoalOf("Soldier1"));
        Assert.Null(GoalOf("Soldier2"));
    }

    [Fact]
    public void ARedirectSoonAfterAMoveWaitsItsOwnHalfSecondBeforeArriving()
    {
        // The redirect at 0.3 seconds starts its own half-second: no enemy at 0.6 seconds, two at
        // 0.9.
        Start("squad", "wait 0.3", "click ClickerController ClickEnemy Soldier1", "wait 0.3");
        Assert.Equal(0, Count("Enemy"));
        Run("wait 0.3");
        Assert.Equal(2, Count("Enemy"));
    }

    [Fact]
    public void AGoalSetInTheInspectorIsFollowedBeforeAnyMove()
    {
        // Host.Start is used instead of Start so the goal is set before any time passes.
        Host.Start("squad");
        Get<NavMeshMoveAgentInnit>("Soldier1").goal = Engine.Find("Waypoint1").transform;
        Run("wait 1");
        // After one second Soldier1 sits between x 3 and 4, heading for Waypoint1 without any move
        // command.
        Assert.InRange(Engine.Find("Soldier1").transform.position.x, 3f, 4f);
    }
}
