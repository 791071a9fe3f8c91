/*
 * Drives the game through Program.Run text commands and checks its jobs by reading scene objects,
 * their components and the state text that a command returns. Every test inherits Play's
 * constructor, which boots and clicks start, so it begins in the entry scene; the two tests that
 * need the main menu boot again first. PutHero stands the hero beside the thing under test, and
 * waits and holds move the game on between checks. Loops that repeat an attack stop at a fixed
 * count or when the target dies, and the assertion after the loop then fails if the target
 * outlived the count.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of the game, played from the example's scenes.</summary>
public class JobTests : Play {
    [Fact]
    public void StartLoadsTheLevelFadesInAndHidesTheCursor() {
        // The base constructor has already left the menu, so a second boot is needed to see the
        // main menu and its visible cursor.
        Program.Boot();
        Assert.StartsWith("[Main Menu]", Program.State());
        Assert.True(Cursor.visible);
        Assert.StartsWith("[EntryScene]", Run("click start"));
        Assert.False(Cursor.visible);
        // Health and coins are checked together as one tuple, so a mismatch shows both values.
        Assert.Equal((100, 0), (Game.currentHealth, Game.currentCoin));
        Assert.Equal(100, Get<Slider>("HealthSlider").value);
        Assert.Equal("0", Get<TMP_Text>("CoinText").text);
        var fade = Get<CanvasGroup>("FadeInImg");
        // After 90 the fade is about half done and after 190 in all it is fully clear, which pins
        // its length between those two points.
        Run("wait 90");
        Assert.InRange(fade.alpha, 0.4f, 0.6f);
        Run("wait 100");
        Assert.Equal(0, fade.alpha);
    }

    [Fact]
    public void QuitEndsTheProgram() {
        // Booted again so that quit is clicked on the main menu rather than in the level that the
        // base constructor loaded.
        Program.Boot();
        Run("click quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void WalksFacesAndJumpsTwiceButNotThrice() {
        Run("hold right 30");
        Assert.InRange(Hero.transform.position.x, 2, 3);
        Assert.Equal(1, Hero.transform.localScale.x);
        Run("hold left 10");
        Assert.Equal(-1, Hero.transform.localScale.x);
        // The first jump lifts the hero above y 1 within 10; the second press, while still in the
        // air, sets the vertical speed to exactly 10.
        Run("press jump", "wait 10");
        Assert.True(Hero.transform.position.y > 1);
        Run("press jump");
        Assert.Equal(10, Hero.rb.linearVelocity.y);
        // A third press after another 10 must not give a fresh jump: the speed is left below 10,
        // as gravity keeps slowing it.
        Run("wait 10", "press jump");
        Assert.True(Hero.rb.linearVelocity.y < 10);
        Run("wait 120");
        Assert.True(Hero.isGrounded);
        // The precision argument compares values rounded to two decimals, so the hero must be back
        // within about 0.005 of the ground at y 0.
        Assert.Equal(0, Hero.transform.position.y, 2);
    }

    [Fact]
    public void CameraFollowsInsideTheLevelBoundsWithTheBackgrounds() {
        Transform cam = Find("Main Camera").transform, backgrounds = Find("Backgrounds").transform;
        Run("hold left 60");
        // The expected value works out to about -3.11, and holding left for 60 must leave the
        // camera there rather than following the hero further.
        Assert.Equal(-12 + 5 * 16 / 9f, cam.position.x, 2);
        float cam0 = cam.position.x, backgrounds0 = backgrounds.position.x;
        Run("hold right 150");
        Assert.Equal(Hero.transform.position.x, cam.position.x, 2);
        // The backgrounds must move by the same distance as the camera, to two decimals, while it
        // follows the hero right.
        Assert.Equal(cam.position.x - cam0, backgrounds.position.x - backgrounds0, 2);
    }

    [Fact]
    public void KeysSwapWeaponsAndThePickupGivesTheSword() {
        Assert.Contains("weapon sword", Run("press 2"));
        Assert.Contains("weapon bow", Run("press 3"));
        Assert.Contains("weapon none", Run("press 1"));
        // Walking right for 30 reaches the pickup, which switches the weapon to the sword and
        // leaves no object of that name listed.
        Assert.Contains("weapon sword", Run("hold right 30"));
        Assert.Null(Find("SwordPickup"));
    }

    [Fact]
    public void SwordHurtsTheSpiderAndBatAndHitsTheDummy() {
        PutHero(5);
        Run("press 2", "press mouse", "wait 10");
        Assert.True(Find("SwordHitbox").activeSelf);
        // Clones are counted by name with the "(Clone)" suffix, inactive ones included, so exactly
        // one impact effect must exist after the swing.
        Assert.Equal(1, Count("ImpactEffect(Clone)"));
        Run("wait 20");
        Assert.False(Find("SwordHitbox").activeSelf);
        // SetTrigger stores true under the trigger's name and nothing clears it, so this shows
        // only that the dummy's hit trigger fired at some point; a missing key would throw
        // instead.
        Assert.True((bool)Get<Animator>("Dummy").parameters["hit"]);

        PutHero(58.2f);
        Run("press mouse", "wait 30");
        var spider = Get<SpiderController>("Spider");
        // One swing leaves the spider at 2 health; the check after the next wait shows it is still
        // alive and has bitten the hero down to 80.
        Assert.Equal(2, spider.currentHealth);
        // After its knockback the spider chases and bites again.
        Run("wait 100");
        Assert.False(spider.isDead);
        Assert.Equal(80, Game.currentHealth);

        PutHero(46);
        var bat = Get<BatController>("Bat");
        // The wait of 40 lets the bat fly into reach before the swing; the hit must leave it at 1
        // health and knock it to the right.
        Run("wait 40", "press mouse", "wait 25");
        Assert.Equal(1, bat.currentHealth);
        Assert.True(bat.GetComponent<Rigidbody2D>().linearVelocity.x > 0);
    }

    [Fact]
    public void BowShootsAnArrowThatPassesTheDummyAndHitsTheCrate() {
        PutHero(3.5f);
        Run("hold right 2", "press 3", "press mouse", "wait 20");
        // No arrow exists 20 after the shot, but one does by 28, so the arrow appears after a
        // delay and then flies at exactly 15 to the right.
        Assert.Equal(0, Count("Arrow(Clone)"));
        Run("wait 8");
        Assert.Equal(15, Find("Arrow(Clone)").GetComponent<Rigidbody2D>().linearVelocity.x);
        Assert.True(Get<AudioSource>("BowSound").isPlaying);
        Run("wait 20");
        Assert.True((bool)Get<Animator>("Dummy").parameters["hit"]);
        Assert.Equal(2, Get<CrateController>("Crate").health);
        // The arrow passes the dummy, setting its hit trigger, and stops at the crate, taking one
        // health from it and leaving no arrow behind.
        Assert.Equal(0, Count("Arrow(Clone)"));
    }

    [Fact]
    public void BoarChargesHurtsAndDiesDroppingLoot() {
        PutHero(35.5f);
        Run("wait 60");
        Assert.Equal(80, Game.currentHealth);
        var boar = Get<BoarController>("Boar");
        Assert.True(boar.isCharging);

        PutHero(31);
        // Holding right for 2 turns the hero to face the boar before the bow is chosen.
        Run("wait 10", "hold right 2", "press 3");
        for (int i = 0; i < 6 && !boar.isDead; i++) Run("press mouse", "wait 45");
        Assert.True(boar.isDead);
        Assert.Equal(0, boar.HealthBar.value);
        // Either one dropped potion lies in the scene or health is back at 100, so the drop is
        // accepted both while it lies there and after it is taken.
        Assert.True(Count("HealthPotion(Clone)") == 1 || Game.currentHealth == 100);
        Run("wait 180");
        Assert.Null(Find("Boar"));
    }

    [Fact]
    public void BatFliesAtTheHeroBitesWithACooldownAndFallsWhenDead() {
        var bat = Get<BatController>("Bat");
        PutHero(46);
        Run("press 2", "wait 30");
        Assert.True(bat.transform.position.x < 49);
        Run("wait 50");
        // The first bite takes health to 90, and the same 90 after a further 30 shows that the bat
        // cannot bite again that soon.
        Assert.Equal(90, Game.currentHealth);
        Run("wait 30");
        Assert.Equal(90, Game.currentHealth);
        // Holding left for 1 turns the hero before each swing; up to eight swings are tried,
        // stopping as soon as the bat dies.
        for (int i = 0; i < 8 && !bat.isDead; i++) Run("hold left 1", "press mouse", "wait 30");
        Assert.True(bat.isDead);
        Assert.Equal(0, bat.batHealthBar.value);
        // The dead bat must come down and rest at y 0.25, to two decimals.
        Assert.Equal(0.25f, bat.transform.position.y, 2);
    }

    [Fact]
    public void SpiderPatrolsChasesBitesAndDiesDroppingLoot() {
        var spider = Get<SpiderController>("Spider");
        var bat = Get<BatController>("Bat");
        Run("wait 50");
        // After 50 the spider is still at x 60, and after 60 more it has moved left past 59.5 on
        // its patrol.
        Assert.Equal(60, spider.transform.position.x, 2);
        Run("wait 60");
        Assert.True(spider.transform.position.x < 59.5f);

        // The hero is placed relative to where the spider has walked, so the bite check does not
        // depend on how far it patrolled.
        PutHero(spider.transform.position.x - 3);
        Run("wait 60");
        Assert.Equal(80, Game.currentHealth);
        // Health is still 80 after a further 60, so the bites stop at that total rather than going
        // on.
        Run("wait 60");
        Assert.Equal(80, Game.currentHealth);

        PutHero(spider.transform.position.x - 3.5f);
        Run("wait 15", "hold right 1", "press 3");
        for (int i = 0; i < 8 && !spider.isDead; i++) Run("press mouse", "wait 30");
        Assert.True(spider.isDead);
        Assert.False(spider.spiderHealthbar.gameObject.activeSelf);
        // The bat comes at the hero and meets the arrows too; each dead enemy leaves a coin.
        Assert.Equal(bat.isDead ? 2 : 1, Count("Coin(Clone)") + Game.currentCoin);
    }

    [Fact]
    public void DamageShowsAndDeathReloadsWithCoinsAndHealthReset() {
        PutHero(14.5f);
        Run("hold right 10");
        Assert.Equal(1, Game.currentCoin);
        PutHero(68.5f);
        Run("hold right 10");
        Assert.Equal(80, Get<Slider>("HealthSlider").value);
        Assert.True(Hero.knockbackTimer > 0);
        Assert.Equal(0.5f, Hero.defaultSprite.color.a);
        // The hero keeps walking right into the hazard, 5 at a time, up to 50 times, until health
        // reaches 0.
        for (int i = 0; i < 50 && Game.currentHealth > 0; i++) Run("hold right 5");
        Assert.Equal(0, Game.currentHealth);
        Assert.True(Get<AudioSource>("DeathSound").isPlaying);
        Run("wait 170");
        Assert.Equal(0, Game.currentHealth);
        // The state text shows the hero back at the origin, full health and no coins after the
        // reload; the position reads as two values with two decimals from the stub's ToString.
        Assert.Contains("player (0.00, 0.00) health 100 coins 0", Run("wait 15"));
    }

    [Fact]
    public void HazardsHurtTheirSoundGrowsNearerAndThePitKills() {
        PutHero(62);
        Run("wait 2");
        var sfx = Get<AudioSource>("DamageZone");
        float far = sfx.volume;
        Assert.True(sfx.isPlaying);
        PutHero(68.5f);
        Run("wait 2");
        // The hazard's sound, already playing at x 62, must be louder with the hero at 68.5,
        // nearer to it.
        Assert.True(sfx.volume > far);
        Run("hold right 10");
        Assert.Equal(80, Game.currentHealth);

        PutHero(76);
        Run("wait 120");
        Assert.True(Game.currentHealth < 80);

        // The hero is placed at height 1 over the pit, and after 60 health must be 0.
        PutHero(84, 1);
        Run("wait 60");
        Assert.Equal(0, Game.currentHealth);
    }

    [Fact]
    public void CoinsCountAndThePotionHealsUpToTheMaximumOnly() {
        PutHero(14.5f);
        Run("hold right 10");
        Assert.Equal("1", Get<TMP_Text>("CoinText").text);
        PutHero(17.5f);
        Run("hold right 10");
        // GameObject.Find returns only objects active in the hierarchy, so this shows the potion
        // is present and active after the walk.
        Assert.NotNull(GameObject.Find("HealthPotion"));
        // Health is set to 90 straight away, so the potion's heal must stop at exactly 100 and go
        // no higher.
        Game.currentHealth = 90;
        PutHero(20);
        Run("hold left 20");
        Assert.Equal(100, Game.currentHealth);
        Assert.Null(GameObject.Find("HealthPotion"));
    }

    [Fact]
    public void BlockBumpedFromBelowGivesOneCoinOnce() {
        PutHero(12);
        Run("press jump", "wait 20");
        Assert.Equal(1, Count("Coin(Clone)"));
        Assert.True(Get<AudioSource>("BlockSound").isPlaying);
        // A second bump, after the block has settled, must not give a second coin, and the block
        // is back at y 3.5 to one decimal.
        Run("wait 60", "press jump", "wait 60");
        Assert.Equal(1, Count("Coin(Clone)"));
        Assert.Equal(3.5f, Find("Block").transform.position.y, 1);
    }

    [Fact]
    public void CrateBreaksAfterThreeHitsIntoCoins() {
        PutHero(7.5f);
        Run("press 2");
        for (int i = 0; i < 3; i++) Run("press mouse", "wait 30");
        Assert.False(Get<BoxCollider2D>("Crate").enabled);
        // Coins still lying in the scene and coins already collected are added, so three coins
        // pass whether or not the hero has picked them up.
        Assert.Equal(3, Count("Coin(Clone)") + Game.currentCoin);
        Run("wait 240");
        Assert.Null(Find("Crate"));
    }

    [Fact]
    public void DummyPlaysItsHitWithoutHealth() {
        PutHero(5);
        Run("press 2", "press mouse", "wait 12");
        // The animator's state holds the clip name last played, so "hit" shows the dummy's hit
        // clip has started; a second hit must not destroy it.
        Assert.Equal("hit", Get<Animator>("Dummy").state);
        Assert.Equal(1, Count("ImpactEffect(Clone)"));
        Run("wait 30", "press mouse", "wait 30");
        Assert.NotNull(Find("Dummy"));
    }

    [Fact]
    public void LeverSlidesTheDoorDownAndOpensTheWay() {
        PutHero(28);
        Run("hold right 60");
        // The closed door stops the hero at x 29.1 however long the walk right lasts.
        Assert.Equal(29.1f, Hero.transform.position.x, 2);
        PutHero(26.2f);
        Run("press 2", "press mouse", "wait 30");
        Assert.False(Get<Collider2D>("Door").enabled);
        Run("wait 90");
        // Once the lever is hit the door's collider is off, and after 90 more the door has slid
        // down to y -1, so the walk right then gets past x 31.
        Assert.Equal(-1, Find("Door").transform.position.y, 2);
        Run("hold right 90");
        Assert.True(Hero.transform.position.x > 31);
    }

    [Fact]
    public void LanternLightsOnEntryAndGoesOutAfterLeaving() {
        var look = Get<SpriteRenderer>("Lantern");
        PutHero(19);
        Run("hold right 15");
        Assert.Equal("LanternOn", look.sprite.name);
        Assert.True(Get<AudioSource>("LanternOnSound").isPlaying);
        Run("hold right 30", "wait 40");
        // The lantern is still lit 40 after the hero leaves and has gone out 10 later, which
        // places its delay between those two points.
        Assert.Equal("LanternOn", look.sprite.name);
        Run("wait 10");
        Assert.Equal("LanternOff", look.sprite.name);
        Assert.True(Get<AudioSource>("LanternOffSound").isPlaying);
    }

    [Fact]
    public void BirdFliesWithWaitsBlacksmithIsHeardNearAndEffectsEnd() {
        Transform bird = Find("Bird").transform;
        Run("wait 50");
        Assert.Equal(20, bird.position.x, 2);
        Run("wait 60");
        // The bird waits at x 20 for at least 50 and then flies on, reaching between 21 and 22
        // after 60 more.
        Assert.InRange(bird.position.x, 21, 22);
        Assert.False(Get<AudioSource>("HammerSound").isPlaying);
        PutHero(14.5f);
        Run("hold right 10");
        Assert.Equal(1, Count("PickupEffect(Clone)"));
        Run("wait 60");
        // The pickup effect made by taking the coin is gone after 60, and by then the hammer
        // sound, off at the start, is playing.
        Assert.Equal(0, Count("PickupEffect(Clone)"));
        Assert.True(Get<AudioSource>("HammerSound").isPlaying);
    }

    [Fact]
    public void PauseStopsTimeAndSoundsAndResumes() {
        var music = Get<AudioSource>("BgMusic");
        // The state text ends with the time scale, the pause panel and the cursor, so one pause
        // shows both the frozen time and the freed cursor.
        Assert.EndsWith("time 0 pause shown cursor visible", Run("press esc"));
        Assert.True(music.paused);
        Assert.EndsWith("time 1 pause hidden cursor hidden", Run("press esc"));
        Assert.True(music.isPlaying);
        Run("press esc");
        Assert.EndsWith("time 1 pause hidden cursor hidden", Run("click resume"));
        Run("press esc");
        Assert.StartsWith("[Main Menu]", Run("click menu"));
        // Going from the pause menu to the main menu must leave the time scale back at 1.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ExitFadesOutAndLoadsItsSceneCarryingCoinsAndHealth() {
        PutHero(14.5f);
        Run("hold right 10");
        PutHero(68.5f);
        Run("hold right 10");
        PutHero(-6);
        Run("hold left 20", "wait 60");
        Assert.True(Get<CanvasGroup>("FadeInImg").alpha > 0.5f);
        Assert.Contains("health 80 coins 1", Run("wait 60"));
        Assert.Equal(0, Hero.transform.position.x, 2);
    }

    [Fact]
    public void FinishFlagShowsThePanelPlaysItsClipAndStopsTheHero() {
        PutHero(90);
        Run("hold right 20");
        Assert.True(Find("FinishPanel").activeSelf);
        Assert.Equal("Oyun Bitti! \n0 Altın Kazandınız. \nTebrikler!", Get<TMP_Text>("FinishLabel").text);
        var music = Get<AudioSource>("BgMusic");
        // The clip's name, volume and whether it is playing are compared together as one tuple.
        Assert.Equal(("WinClip", 0.5f, true), (music.resource.name, music.volume, music.isPlaying));
        float x = Hero.transform.position.x;
        Run("hold right 20");
        // The hero's x must not change at all while right is held after the finish.
        Assert.Equal(x, Hero.transform.position.x);
        Assert.Contains("player (0.00, 0.00)", Run("click restart"));
        Assert.True(Hero.enabled);
        PutHero(90);
        Run("hold right 20", "press esc");
        // Restarting from the pause menu must leave time running, the pause panel hidden and the
        // cursor hidden, the same as a resume.
        Assert.EndsWith("time 1 pause hidden cursor hidden", Run("click restart"));
    }
}
