/*
 * Tests drive the scene only through Scene.Command and then check the TapToPlay objects, the
 * bubble's scale, the spawner's fields and the enemies found by tag. Time advances in whole 0.02 s
 * frames, so expected values are worked out from frame counts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays a fresh copy of the example's scene through its commands.
public class GameTests
{
    readonly Scene scene = Scene.Build();
    TapToPlay Tap => scene.tapToPlay;
    float BubbleScale => Tap.bubble.transform.localScale.x;

    [Theory]
    [InlineData("click")]
    [InlineData("touch")]
    public void TapStartsTheGameOnce(string tap)
    {
        scene.Command("wait 1");
        Assert.True(Tap.tapToPlayUI.activeSelf && !Tap.gameElements.activeSelf);
        // Showing the end screen and enlarging the bubble first makes both visibly reset by the
        // tap.
        Tap.endUI.SetActive(true);
        Tap.bubble.transform.localScale = new Vector3(9f, 9f, 1f);
        scene.Command(tap);
        Assert.True(!Tap.tapToPlayUI.activeSelf && Tap.gameElements.activeSelf && !Tap.endUI.activeSelf);
        Assert.Equal(Tap.bubbleExpand.startScale, BubbleScale);
        scene.Command("wait 1");
        // After the game has started, a second tap must leave the end screen shown and the grown
        // bubble alone, so starting happens only once.
        Tap.endUI.SetActive(true);
        scene.Command(tap);
        Assert.True(Tap.endUI.activeSelf && BubbleScale > Tap.bubbleExpand.startScale);
    }

    [Theory]
    [InlineData("destroy bubble")]
    [InlineData("destroy player")]
    public void DestroyingBubbleOrPlayerEndsTheGameOnce(string destroy)
    {
        var log = new StringWriter();
        // The stub's Debug.Log writes to the console, so capturing it lets the test count "Game
        // Over" lines.
        Console.SetOut(log);
        scene.Command("click");
        scene.Command("wait 1");
        scene.Command(destroy);
        // Counting right after the destroy and again 3 s later shows that no more enemies spawn
        // once the game is over.
        int Spawned() => Scene.EnemyTags.Sum(tag => GameObject.FindGameObjectsWithTag(tag).Length);
        int spawned = Spawned();
        scene.Command("wait 3");
        Assert.True(Tap.endUI.activeSelf && Tap.buttom.activeSelf && Spawned() == spawned);
        Assert.Single(log.ToString().Split('\n'), line => line.Contains("Game Over"));
    }

    [Fact]
    public void EnemiesOfEachKindSpawnInsideTheShrunkBubbleAwayFromThePlayer()
    {
        scene.Command("click");
        scene.Command("wait 4");
        // The spawn area is a square centred on the origin, where the bubble sits, with a side of
        // bubble scale times the area factor.
        float halfSide = BubbleScale * scene.spawner.spawnAreaFactor / 2f;
        foreach (var tag in Scene.EnemyTags)
        {
            var enemies = GameObject.FindGameObjectsWithTag(tag);
            Assert.NotEmpty(enemies);
            foreach (var position in enemies.Select(e => e.transform.position))
            {
                Assert.True(Math.Abs(position.x) <= halfSide && Math.Abs(position.y) <= halfSide);
                Assert.True(Vector2.Distance(position, Tap.player.transform.position) >= scene.spawner.minSpawnDistance);
            }
        }
    }

    [Theory]
    [InlineData(5f, "wait 2", 6f, 0.6f, 2.65f)]
    [InlineData(5f, "wait 20", 12f, 0.9f, 1.33f)]
    [InlineData(2f, "wait 0.02", 2f, 0.3f, 7.96f)]
    public void SpawnAreaAndAssDelayFollowTheBubble(float startScale, string wait, float scale, float areaFactor, float assSpawnTime)
    {
        Tap.bubbleExpand.startScale = startScale;
        scene.Command("click");
        scene.Command(wait);
        Assert.Equal(scale, BubbleScale, 0.05f);
        Assert.Equal(areaFactor, scene.spawner.spawnAreaFactor, 0.05f);
        Assert.Equal(assSpawnTime, scene.spawner.assSpawnTime, 0.05f);
    }

    [Fact]
    public void BubbleGrowsUpToItsLargestScaleAndStartSetsItBack()
    {
        scene.Command("click");
        scene.Command("wait 1");
        // 50 frames × 0.02 s × 0.5 adds 0.5 to the starting 5, compared to one decimal place.
        Assert.Equal(5.5f, BubbleScale, 1);
        // 30 s more would reach 20, so the scale must be held at maxScale.
        scene.Command("wait 30");
        Assert.Equal(Tap.bubbleExpand.maxScale, BubbleScale);
        Tap.bubbleExpand.Start();
        Assert.Equal(Tap.bubbleExpand.startScale, BubbleScale);
    }

    [Fact]
    public void GiantDiesTwoSecondsAfterItsDieTrigger()
    {
        scene.Command("click");
        scene.Command("wait 0.1");
        var giant = GameObject.FindGameObjectWithTag("Giant");
        scene.Command("die");
        Assert.Equal("Die", giant.GetComponent<Animator>().trigger);
        // The 1.9 s wait is 95 frames and the later 0.2 s is 10 more, which puts the 2 s destroy
        // between the two checks; a destroyed object then compares equal to null.
        scene.Command("wait 1.9");
        Assert.True(giant != null);
        scene.Command("wait 0.2");
        Assert.True(giant == null);
    }

    [Fact]
    public void NothingSpawnsWithoutAPlayer()
    {
        // With its tag removed, the player is not found by tag, so the spawner has no player to
        // work with.
        Tap.player.tag = "Untagged";
        scene.Command("click");
        scene.Command("wait 3");
        Assert.All(Scene.EnemyTags, tag => Assert.Empty(GameObject.FindGameObjectsWithTag(tag)));
    }
}
