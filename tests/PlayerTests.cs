/*
 * Player tests for skin variables and images read from the skin folder, god mode, the two-jump
 * limit, pop-in messages and the logo wobble. Each test starts a fresh game; Played counts how
 * often a sound name appears in the recorded list.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    private static int Played(string sound)
    {
        return AudioSource.Played.Count(s => s == sound);
    }

    [Fact]
    public void SkinVariablesAndImagesTakeEffect()
    {
        // The star image is copied into the skin folder before Start and deleted once Start has
        // run, so the checks after it see the texture as it was read during Start.
        string star = Path.Combine(AppContext.BaseDirectory, "Resources", "Skin", "star.png");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "Textures", "star.png"), star, true);
        // Read the same on a device whose locale writes decimals with a comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // With these values: the walk sprite changes after one frame, GO! sits at height 18, a
            // static block is white, and the first coin taken gives 5 coins. The CultureInfo is
            // put back in the finally block even if the run fails.
            Game.WithSkin("ANIMATION_SPEED=10.5\nDIE_ANIMATION_SPEED=2\nCOIN_VALUE=5\nHEIGHT_MULTIPLIER=1.5\nCOINS=false\nWHITE_LEVEL_ELEMENTS=true\nCONSTANT_ANIMATION=true\n", () =>
            {
                Game.Start(1);
                File.Delete(star);
                Game.Frames(2);
                Sprite walk = GameScene.Player.PoopySprite.sprite;
                Game.Frames(1);
                Assert.NotSame(walk, GameScene.Player.PoopySprite.sprite);
                Game.Frames(7);
                // The scroll sound has played exactly once in the first ten frames.
                Assert.Equal(1, Played("scroll"));
                Assert.Contains(Level.Elements, e => e.Text == "GO!" && e.Height == 18);
                // No coin element with a Speed of 2 is present under this skin.
                Assert.DoesNotContain(Level.Elements, e => e.Type == LevelElement.ElementType.Coin && e.Speed == 2);
                LevelElement element = Level.Elements.First(e => e.Texture != null);
                Assert.Same(SkinManager.GetTexture("star"), element.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.texture);
                element = Level.Elements.First(e => e.Type == LevelElement.ElementType.StaticBlock);
                Assert.Equal(Color.white, element.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
                Game.Until(() => MainLogic.Score > 0);
                Assert.Equal(5, UserManager.GetCoins());
                Game.Squash();
            });
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void GodModeMakesThePlayerInvincible()
    {
        Game.Start();
        Game.Until(() => GameScene.Player.IsDying());
        // Frame count at which the first run's player started dying.
        int squashed = Engine.FrameCount;
        Game.Start();
        PlayerPrefs.SetString("GodMode", "True");
        // Built again after the pref is set, so the scene is built with god mode on; it then runs
        // 60 frames past the earlier death with the player alive and moving.
        Game.Build(null);
        Game.Frames(squashed + 60);
        Assert.False(GameScene.Player.IsDying());
        Assert.True(MainLogic.StartMoving);
    }

    [Fact]
    public void AtMostTwoJumpsBeforeTheFeetTouchGround()
    {
        Game.Start();
        Game.Frames(5);
        // The jump is measured along x, so this x serves as the ground.
        float ground = GameScene.Player.transform.position.x;
        for (int i = 0; i < 3; i++)
        {
            GameScene.Player.SetJumping(Poopy.JUMP_FORCE);
            Game.Frames(3);
        }
        // Three jump calls three frames apart sound only two jumps, and the player is then more
        // than 1 unit off the ground.
        Assert.Equal(2, Played("jump"));
        Assert.True(GameScene.Player.transform.position.x > ground + 1);
        // Once back on the ground, plus two frames, a jump sounds again.
        Game.Until(() => GameScene.Player.transform.position.x <= ground, 200);
        Game.Frames(2);
        GameScene.Player.SetJumping(Poopy.JUMP_FORCE);
        Assert.Equal(3, Played("jump"));
    }

    [Fact]
    public void MessagesPopInAndOut()
    {
        Game.Start();
        Game.Frames(80);
        GameScene.Player.ShowMessage("HELLO");
        Assert.True(GameScene.Player.Message.renderer.enabled);
        // Seventy frames after showing, the message's x scale is 0.2; 75 frames later it is 0.01
        // and the renderer is off.
        Game.Frames(70);
        Assert.Equal(0.2f, GameScene.Player.Message.transform.localScale.x, 2);
        Game.Frames(75);
        Assert.Equal(0.01f, GameScene.Player.Message.transform.localScale.x, 2);
        Assert.False(GameScene.Player.Message.renderer.enabled);
    }

    [Fact]
    public void LogoWobbles()
    {
        Game.Start();
        Transform logo = new GameObject("Logo").AddComponent<PoopyLogo>().transform;
        Game.Frames(3);
        Vector3 scale = logo.localScale;
        Game.Frames(3);
        // Between frames 3 and 6 the logo's x and y scale stay within 0.75 to 0.85 and x changes.
        Assert.InRange(logo.localScale.x, 0.75f, 0.85f);
        Assert.InRange(logo.localScale.y, 0.75f, 0.85f);
        Assert.NotEqual(scale.x, logo.localScale.x);
    }
}
