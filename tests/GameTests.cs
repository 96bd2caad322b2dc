using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Plays the game as the host does; the world is static, so the tests of this one class run one at a time.
public class GameTests
{
    static void Run(params string[] commands) => commands.ToList().ForEach(Host.Command);
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    static Player Crab(string name) => All<Player>().SingleOrDefault(p => p.name == name && p.enabled);
    static Text Text(string name) => GameObject.Find(name).GetComponent<Text>();

    static (Player red, Player blue) Lobby(params string[] ready)
    {
        Host.Start("Scenes/Lobby");
        Run(ready.Select(p => p + " Confirm").Append("0 Menu").Append("wait 0.1").ToArray());
        return (Crab("Red"), Crab("Blue"));
    }

    static (Player red, Player blue) Facing()
    {
        var (red, blue) = Lobby("0", "1");
        Place(blue, red, 2.5f);
        return (red, blue);
    }

    static void Place(Player crab, Player before, float distance)
    {
        crab.transform.position = before.transform.position + before.transform.forward * distance;
        crab.GetRigidbody.velocity = Vector3.zero;
    }

    static Shell Take(Player crab, EShellType type)
    {
        var shell = All<Shell>().Single(s => s.shellType == type);
        shell.transform.position = new Vector3(0, 0, 100);
        Run("wait 0.02");
        shell.transform.position = crab.transform.position;
        Run("wait 0.04");
        return shell;
    }

    [Fact]
    public void ConfirmMakesOnlyThatPlayerReady()
    {
        Host.Start("Scenes/Lobby");
        Run("1 Confirm");
        Assert.Equal(new[] { "PRESS", "READY", "PRESS", "PRESS" }, Singleton<LobbyUIManager>.instance.lobbyObjectUI.Select(ui => ui.infoText.text));
        Assert.Equal(new[] { 0f, 1f, 0f, 0f }, Singleton<LobbyManager>.instance.lobbyPlayers.Select(p => p.lobbyObject.animator.speed));
    }

    [Fact]
    public void MenuStartsTheRoundWithTheReadyPlayersOnly()
    {
        var (red, blue) = Lobby("0", "1");
        Assert.Null(GameObject.Find("LobbyManager"));
        Assert.Equal(2, All<AudioManager>().Length);
        Assert.Equal(new[] { "Red", "Blue" }, All<Player>().Select(p => p.name));
        Assert.Equal(new Color(0, 0, 1), blue.meshes[0].materials[0].color);
        Assert.Equal(new Color(0, 0, 1), GameObject.Find("player_2UI").GetComponent<PlayerPanel>().bgColor.color);
        Assert.Equal(0, Singleton<GameManager>.instance.playerScores[PlayerID.player_2]);
        Assert.Contains(red.transform.position, Scenes.spawnPositions);
    }

    [Fact]
    public void PlacedCrabsMoveByTheirOwnPlayersAxes()
    {
        Host.Start("Scenes/Main", "Scenes/Arena");
        Run("1 MoveHorizontal 1", "1 MoveVertical -1", "wait 0.3");
        Assert.Equal(new Vector3(-4, 0, 0), Crab("Crab1").transform.position);
        var moved = Crab("Crab2").transform.position;
        Assert.True(moved.x > 5 && moved.z < -1);
    }

    [Fact]
    public void LookAxesAndMouseTurnTheCrab()
    {
        var (red, _) = Lobby("0");
        Run("0 LookHorizontal -1", "wait 1");
        Assert.True(red.transform.forward.x < -0.99f);
        var target = red.transform.position + new Vector3(0, 0, -5);
        Run("0 LookHorizontal 0", $"0 mouse {target.x} {target.z}", "wait 1");
        Assert.True(red.transform.forward.z < -0.99f);
    }

    [Fact]
    public void HidingStopsTheCrabAndTurnsItsBodyColliderOff()
    {
        var (red, _) = Lobby("0");
        var body = red.GetComponent<SphereCollider>();
        Run("0 Hide down", "wait 0.04", "0 MoveVertical 1", "wait 0.5");
        Assert.False(body.enabled);
        Assert.Contains(red.transform.position, Scenes.spawnPositions);
        Run("0 Hide up", "wait 0.5");
        Assert.True(body.enabled);
        Assert.DoesNotContain(red.transform.position, Scenes.spawnPositions);
    }

    [Fact]
    public void ClawsHitAnotherCrabOncePerAttack()
    {
        var (red, blue) = Facing();
        Run("0 Attack", "wait 0.02");
        Assert.Equal((9f, Color.red, 1), (blue.healthPoints, blue.meshes[0].materials[0].color, blue.hitBubbles.Count));
        Assert.True(Vector3.Angle(blue.GetRigidbody.velocity, red.transform.forward) < 1);
        Place(blue, red, 2.5f);
        Run("wait 0.2");
        Assert.Equal((9f, new Color(0, 0, 1)), (blue.healthPoints, blue.meshes[0].materials[0].color));
        Run("0 Attack", "wait 0.1");
        Assert.Equal(8, blue.healthPoints);
    }

    [Fact]
    public void EatingRaisesHealthAndGrowsTheCrab()
    {
        var (red, _) = Lobby("0");
        red.transform.position = All<Food>().First().transform.position;
        Run("wait 0.5");
        Assert.Equal((12f, 2, 1.2f, 1.15f, 1, 1), (red.healthPoints, red.crabCurrentSize, red.transform.localScale.x, red.claws.damage, red.playerPoints, Singleton<GameManager>.instance.playerScores[PlayerID.player_1]));
        foreach (var (food, size) in new[] { (2f, 3), (2.9f, 3), (0.1f, 4), (10f, 5) })
        {
            red.AddHealthPoints(food);
            Assert.Equal(size, red.crabCurrentSize);
        }
        Assert.Equal((20f, 2f, 4), (red.healthPoints, red.claws.damage, red.playerPoints));
    }

    [Fact]
    public void DeadCrabLeavesACorpseAndRespawns()
    {
        var (red, blue) = Lobby("0", "1");
        blue.TakeDamage(10, Vector3.zero, red);
        Run("wait 0.02");
        Assert.Equal((1, -1, false), (red.playerPoints, blue.playerPoints, blue.gameObject.activeSelf));
        var corpse = All<Food>().Single(f => f.owner == blue);
        Run("wait 3");
        Assert.Equal((10f, 1), (blue.healthPoints, blue.crabCurrentSize));
        Assert.Contains(blue.transform.position, Scenes.spawnPositions);
        blue.transform.position = red.transform.position = corpse.transform.position;
        Run("wait 0.1");
        Assert.Equal((10f, 10.5f, false), (blue.healthPoints, red.healthPoints, (bool)corpse));
    }

    [Fact]
    public void ShellsAreWornByTheirSizeAndChangeTheFight()
    {
        var (red, blue) = Facing();
        Assert.Null(Take(red, EShellType.RUBBER).Owner);
        var skull = Take(red, EShellType.SKULL);
        Assert.Equal((red, 2f), (skull.Owner, red.claws.multiplier));
        Run("0 Drop", "wait 0.1");
        Assert.Equal((null, null, 1f), (skull.Owner, red.shell, red.claws.multiplier));
        Take(red, EShellType.CUP);
        red.AddHealthPoints(2);
        Assert.Null(red.shell);
        var bottle = Take(red, EShellType.BOTTLE);
        Place(blue, red, 1.2f);
        Run("wait 0.02");
        Assert.Equal(7, blue.healthPoints);
        Run("1 Attack", "wait 0.1");
        Assert.Equal((false, null, 12f), ((bool)bottle, red.shell, red.healthPoints));
        foreach (var (type, force) in new[] { (EShellType.TENNIS, 40), (EShellType.RUBBER, 60) })
        {
            Place(blue, red, 3);
            Take(red, type);
            Place(blue, red, 1.2f);
            Run("wait 0.02");
            Assert.True(blue.GetRigidbody.velocity.z > force / 2);
            red.AddHealthPoints(2);
        }
        Assert.Equal(7, blue.healthPoints);
    }

    [Fact]
    public void FallingCageKillsTheCrabUnderItAndMovesOn()
    {
        var (red, _) = Lobby("0");
        var cage = GameObject.Find("Cage").transform;
        Run("wait 12");
        red.transform.position = cage.position;
        Run("wait 0.1");
        Assert.Equal(-10, red.healthPoints);
        var (corpse, caught) = (All<Food>().Single(f => f.owner == red), cage.position);
        Run("wait 2");
        Assert.False(corpse);
        Assert.True(cage.position.y > 10);
        Run("wait 5");
        Assert.NotEqual((caught.x, caught.z), (cage.position.x, cage.position.z));
    }

    [Fact]
    public void ThinkingFoodMovesAndTurnsBackAtTheBorder()
    {
        Host.Start("Scenes/Main", "Scenes/Arena");
        var food = All<Food>().First(f => f.thinks).transform;
        var start = food.position;
        Run("wait 2");
        Assert.True((food.position - start).magnitude > 0.5f);
        var right = food.rotation * new Vector3(1, 0, 0);
        food.position = GameObject.Find("areaBorder").transform.position;
        Run("wait 0.02");
        Assert.True(Vector3.Angle(right, food.rotation * new Vector3(1, 0, 0)) > 170);
    }

    [Fact]
    public void RespawnAvoidsASpawnPointWithACrabOnIt()
    {
        var (red, blue) = Lobby("0", "1", "2", "3");
        var (redPoint, bluePoint) = (red.transform.position, blue.transform.position);
        blue.TakeDamage(10, Vector3.zero, red);
        red.transform.position = bluePoint;
        Run("wait 3.1");
        Assert.Equal(redPoint, blue.transform.position);
    }

    [Fact]
    public void RoundCountsDownAndEndsWithTheScores()
    {
        Lobby("0", "1");
        Singleton<GameManager>.instance.roundSecondsRemaining = 70.5f;
        Run("wait 0.02");
        Assert.Equal("TIME: 1:10", Text("Timer").text);
        Assert.NotEqual(Color.red, Text("Timer").color);
        Singleton<GameManager>.instance.roundSecondsRemaining = 29.5f;
        Run("wait 0.02");
        Assert.Equal(("TIME: 0:29", Color.red), (Text("Timer").text, Text("Timer").color));
        Run("wait 30");
        Assert.Equal("ROUND OVER\n scores: \nRed: 0\nBlue: 0\nLOSER: HUMANITY", Text("EndGameText").text);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PanelsShowTheirPlayersPointsAndHealth()
    {
        Facing();
        Run("0 Attack", "wait 0.1");
        Assert.Equal("Blue\nPOINTS: 0\nHP: 9", Text("player_2Info").text);
    }
}
