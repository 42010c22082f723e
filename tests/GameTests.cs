using System;
using System.Linq;
using UnityEngine;
using Xunit;

// one class, as the game's state is static: its tests run one after another
public class GameTests
{
    static CameraControl Play()
    {
        CameraControl cam = Game.Build();
        Game.Frame();
        Press(KeyCode.Space);
        return cam;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Game.Frame();
    }

    static void Press(KeyCode key)
    {
        Input.keyDown = key;
        Game.Frame();
    }

    static void Click(int button, float x, float y = 300)
    {
        (Input.mouseButtonDown, Input.mousePosition) = (button, new Vector3(x, y));
        Game.Frame();
    }

    static Transform First(string tag, int index = 0) => GameObject.FindGameObjectsWithTag(tag)[index].transform;
    static Slave FirstSlave() => First("Slave").GetComponent<Slave>();
    static bool Open(Vector3 p) => CharacterCore.map.IsOpen(new Vector2(p.x, 100 - p.y));

    static string Printed(Action action)
    {
        var output = new System.IO.StringWriter();
        Console.SetOut(output);
        action();
        return output.ToString();
    }

    [Fact]
    public void TitleListsHighScoresAndAKeyStartsALevel()
    {
        PlayerPrefs.SetInt("score 0", 4321);
        CameraControl cam = Game.Build();
        Game.Frame();
        Assert.Contains("HIGH SCORES\n1:     4321", Printed(cam.OnGUI));
        Press(KeyCode.Space);
        Assert.Contains("Score: 0", Printed(cam.OnGUI));
    }

    [Fact]
    public void NewLevelPlacesCharactersOnOpenTiles()
    {
        Play(); // nothing has walked yet
        Vector3 player = First("Player").position;
        Assert.Equal(new[] { 1, 2, 4, 4, 1 }, new[] { "Player", "Enemy", "Slave", "ResourceSpawner", "ResourceConverter" }.Select(t => GameObject.FindGameObjectsWithTag(t).Length));
        Assert.All(CharacterCore.allCharacters, c => Assert.True(Open(c.transform.position)));
        for (int i = 0; i < 4; i++) Assert.True(new Rect(player.x - 8, player.y - 4, 16, 8).Contains(First("Slave", i).position));
        for (int i = 0; i < 2; i++) Assert.True(Vector2.Distance(First("Enemy", i).position, player) >= 10);
    }

    [Fact]
    public void ClickSelectsAndRightClickSendsTheSelectedSlave()
    {
        SpriteRenderer pointer = Play().pointerPrefab.GetComponent<SpriteRenderer>();
        Transform slave = First("Slave");
        Vector3 at = First("Player").position, before = slave.position;
        Click(1, 430);
        Frames(5);
        Assert.Equal(before, slave.position); // none selected: nobody walks
        slave.position = at; // under the screen's centre
        Click(0, 400);
        Assert.True(pointer.enabled && pointer.transform.position.y > at.y);
        Click(1, 430);
        Frames(20);
        Assert.Equal(at.x + 0.5f, slave.position.x, 3);
        Assert.Contains(Printed(() => Click(0, 0, 0)).Trim(), Enum.GetNames<TileMap.TileType>());
        Assert.False(pointer.enabled);
    }

    [Fact]
    public void CharactersStopAtBlockingTilesAndSlideAlongThem()
    {
        Play();
        Vector3 open = Enumerable.Range(0, 2500).Select(i => new Vector3(i % 50 * 2 + 1, i / 50 * 2 + 1)).First(p => Open(p) && !Open(p + Vector3.right * 2));
        Slave slave = FirstSlave();
        slave.transform.position = open;
        slave.SetDestination(open + new Vector3(2, 0.5f), true);
        Frames(50);
        Assert.InRange(slave.transform.position.x, open.x + 0.9f, open.x + 1);
        Assert.Equal(open.y + 0.5f, slave.transform.position.y);
        Assert.False(Open(new Vector3(-1, 50))); // off the map
    }

    [Fact]
    public void HurtSlaveOffScreenGetsAnArrowAtTheEdgeWhileInPain()
    {
        Vector3 centre = Play().transform.position + Vector3.forward * 10;
        Slave slave = FirstSlave();
        slave.transform.position = centre + Vector3.right * 20;
        slave.Hurt(50);
        Game.Frame();
        SpriteRenderer arrow = slave.damageArrow.GetComponent<SpriteRenderer>();
        Assert.True(arrow.enabled && arrow.color.Equals(CharacterCore.ColorForHealth(0.5f)));
        Assert.Equal(centre.x + 800 / 120f - 0.8f, arrow.transform.position.x, 3);
        slave.transform.position = centre;
        Game.Frame();
        Assert.False(arrow.enabled);
        Frames(50);
        Assert.True(arrow == null && slave.damageArrow == null);
    }

    [Fact]
    public void EnemiesHurtSlavesAndEachKillWaveAddsAnEnemyAndScore()
    {
        Play();
        Transform enemy = First("Enemy"), killed = First("Enemy", 1);
        Slave slave = FirstSlave();
        enemy.position = slave.transform.position;
        Game.Frame();
        Assert.True(slave.health < slave.maxHealth);
        Vector3 player = killed.position = First("Player").position;
        for (int i = 0; i < 20 && killed; i++) Game.Frame(); // until the kill: the new ones have not walked
        Assert.Equal(450, PlayerControl.score);
        for (int i = 1; i < 3; i++) Assert.True(Vector2.Distance(First("Enemy", i).position, player) >= 10);
    }

    [Fact]
    public void CameraFollowsThePlayerInsideTheLevelAndOverviewScrollsInsideTheBox()
    {
        Transform cam = Play().transform;
        Assert.Equal(First("Player").position.x, cam.position.x);
        First("Player").position = new Vector3(1, 99);
        Game.Frame();
        Assert.Equal("(6.67, 95.00, -10.00)", cam.position.ToString());
        cam.GetComponent<CameraControl>().mode = CameraControl.CameraMode.OverviewMode;
        Input.horizontal = 1;
        Frames(500);
        Input.horizontal = 0;
        Assert.Equal("(93.33, 93.00, -10.00)", cam.position.ToString());
    }

    [Fact]
    public void LowerCharactersDrawOverAndOverlappingEnemiesArePushedApart()
    {
        Play();
        for (int i = 0; i < 4; i++) UnityEngine.Object.Destroy(First("Slave").gameObject); // the enemies stand
        Transform low = First("Enemy"), high = First("Enemy", 1);
        (low.position, high.position) = (new Vector3(51, 51), new Vector3(51.1f, 51.2f));
        Game.Frame();
        Assert.True(low.GetComponent<SpriteRenderer>().sortingOrder > high.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.True(Vector2.Distance(low.position, high.position) > 0.3f);
    }

    [Fact]
    public void EscapePausesTheGameUntilAKey()
    {
        Play();
        Press(KeyCode.Escape);
        Vector3 at = First("Enemy").position;
        Frames(10);
        Assert.True(PlayerControl.paused && at.Equals(First("Enemy").position));
        Press(KeyCode.Space);
        Game.Frame();
        Assert.False(at.Equals(First("Enemy").position));
    }

    [Fact]
    public void GameOverPutsTheScoreAmongTheHighScores()
    {
        Play();
        Game.Frame(); // the new player has started the score at 0
        for (int i = 0; i < 10; i++) PlayerPrefs.SetInt("score " + i, 1000 - 100 * i);
        PlayerControl.IncreaseScore(450);
        for (int i = 0; i < 4; i++) UnityEngine.Object.Destroy(First("Slave").gameObject);
        Game.Frame();
        Assert.True(CameraControl.showScores);
        Assert.Equal(new[] { 1000, 900, 800, 700, 600, 500, 450, 400, 300, 200 }, Enumerable.Range(0, 10).Select(i => PlayerPrefs.GetInt("score " + i, -1)));
        Assert.Null(CameraControl.FindNearest("Slave", new Vector2()));
    }
}
