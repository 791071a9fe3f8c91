/*
 * Tests script input and frame waits through Run, then check that pausing halts death, respawn and
 * fade, and that a missed arrow expires.
 */
using UnityEngine;
using Xunit;

/// <summary>Rules the jobs rest on, beyond what each job's own test plays.</summary>
public class RuleTests : Play {
    [Fact]
    public void PauseFreezesInvokeCoroutinesAndTweens() {
        PutHero(84, 1);
        Run("wait 60", "press esc");
        Assert.Equal(0, Game.currentHealth);
        float alpha = Get<CanvasGroup>("FadeInImg").alpha;
        PlayerMovementController dead = Hero;
        // Three hundred paused frames must leave the dead hero object and the fade alpha
        // unchanged.
        Run("wait 300");
        Assert.Same(dead, Hero);
        Assert.Equal(alpha, Get<CanvasGroup>("FadeInImg").alpha);
        Run("press esc", "wait 190");
        Assert.NotSame(dead, Hero);
        Assert.Equal(100, Game.currentHealth);
    }

    [Fact]
    public void AnArrowThatHitsNothingIsGoneAfterOneAndAHalfSeconds() {
        PutHero(86.5f);
        Run("hold right 2", "press 3", "press mouse", "wait 30");
        Assert.Equal(1, Count("Arrow(Clone)"));
        // The arrow is still present after 110 frames and gone by 120.
        Run("wait 80");
        Assert.Equal(1, Count("Arrow(Clone)"));
        Run("wait 10");
        Assert.Equal(0, Count("Arrow(Clone)"));
    }
}
