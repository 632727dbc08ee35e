using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void EndlessRunScrollsWithBlocksAndCoins()
    {
        Game.Start();
        Sprite walk = GameScene.Player.PoopySprite.sprite;
        Game.Frames(1);
        Transform floor = GameObject.Find("Floor").transform;
        float y = floor.position.y;
        Game.Frames(120);
        Assert.True(MainLogic.StartMoving);
        Assert.True(MainLogic.CurrentHeight > 5);
        Assert.True(floor.position.y > y);
        LevelElement[] elements = Level.Elements.ToArray();
        Assert.Equal(30, elements.Length);
        Assert.Equal(15, elements.Count(e => e.Type == LevelElement.ElementType.MovingBlock));
        Assert.Equal(15, elements.Count(e => e.Type == LevelElement.ElementType.Coin));
        Assert.NotSame(walk, GameScene.Player.PoopySprite.sprite);
        Assert.Contains("scroll", AudioSource.Played);
    }
}
