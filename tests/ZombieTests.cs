/*
 * Plays out zombie behaviour through frame waits, player teleports, touches and key presses. It
 * covers a wanderer that roams near home, eats food and chases, an eater that stays put, the arrow
 * fight with its win, loss and respawn, and the swipe reader. Helpers place the player to start an
 * attack, read the shown arrow and flick a finger. Controller2D switching off marks an attack, and
 * _DissolvePower tracks dying and returning.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class ZombieTests : SceneTest
{
    static readonly string[] directions = { "Up", "Down", "Left", "Right" };

    // Puts the player next to the wanderer and waits until it attacks.
    static void Attacked()
    {
        // 1.8 units ahead in z is close enough that an attack is expected within four seconds.
        Run(Goto(Get("Zombie").transform.position + new Vector3(0, 0, 1.8f)));
        WaitUntil(() => !Get("Controller2D").activeSelf, 4);
    }

    // Waits until the quick-time arrow shows and gives its direction.
    static string Arrow()
    {
        WaitUntil(() => Get("ZombieImage4").activeSelf, 4);
        // The sprite name is one of the four direction words.
        return Of<Image>("ZombieImage4").sprite.name;
    }

    /// <summary>
    /// A positive dy reads as Up and a positive dx as Right, as the swipe test shows.
    /// </summary>
    static void Flick(float dx, float dy) =>
        Run("touch 600 300", "wait 0.034", FormattableString.Invariant($"touch {600 + dx} {300 + dy}"), "lift", "wait 0.034");

    static float Dissolve() => Of<SkinnedMeshRenderer>("ZombieGraphics").material.GetFloat("_DissolvePower");

    [Fact]
    public void WandererWalksNearHomeThenIdlesTwoToFourSeconds()
    {
        Run("wait 0.034");
        Assert.True(Anim("Zombie", "Walk"));
        Assert.Equal(0.3f, Of<NavMeshAgent>("Zombie").speed);

        // A remainingDistance of 0 marks arrival, which must be within 2.5 units of home.
        WaitUntil(() => Of<NavMeshAgent>("Zombie").remainingDistance == 0, 10);
        Assert.InRange(Vector3.Distance(Get("Zombie").transform.position, Get("ZombieHome").transform.position), 0, 2.5f);
        Assert.True(Anim("Zombie", "Idle"));
        Assert.False(Anim("Zombie", "Walk"));

        // Still idle at 1.9 s and walking again before 4.1 s brackets the pause at two to four
        // seconds.
        Run("wait 1.9");
        Assert.True(Anim("Zombie", "Idle"));
        WaitUntil(() => Anim("Zombie", "Walk"), 2.2f);
    }

    [Fact]
    public void WandererFindsFoodStopsAtItsSmellAndEatsAPiece()
    {
        BodyParts[] food = { Of<BodyParts>("Food1"), Of<BodyParts>("Food2") };
        // Both pieces start with health 1, and the eaten one is expected to end at 0.
        foreach (BodyParts piece in food) piece.health = 1;

        WaitUntil(() => Logged("Parts: 2"), 30);
        WaitUntil(() => Logged("Food"), 30);
        Assert.True(Anim("Zombie", "Idle"));
        // The stop at the smell lasts about four seconds: no walking at 3.9 s, walking by 4.1 s.
        Run("wait 3.9");
        Assert.False(Anim("Zombie", "Walk"));
        Run("wait 0.2");
        Assert.True(Anim("Zombie", "Walk"));

        WaitUntil(() => Anim("Zombie", "Eat"), 30);
        BodyParts eaten = food.Single(p => p.health == 0);
        Assert.Equal(Get("ZombiePartPos").transform.position, eaten.transform.position);
        Assert.False(eaten.gameObject.activeSelf);
        // isTarget stays set while eating and clears once the Eat flag drops.
        Assert.True(eaten.isTarget);

        WaitUntil(() => !Anim("Zombie", "Eat"), 16);
        Assert.True(Anim("Zombie", "Idle"));
        Assert.False(eaten.isTarget);
    }

    [Fact]
    public void WithNoFoodInRangeTheWandererWandersInstead()
    {
        Get("Food1").SetActive(false);
        Get("Food2").SetActive(false);
        WaitUntil(() => Logged("Parts: 0"), 60);
        Assert.True(Anim("Zombie", "Walk"));
    }

    [Fact]
    public void EaterEatsWithoutEndAndRunsSixSecondsAfterSeeingThePlayer()
    {
        Run("wait 16");
        Assert.True(Logged("EndEat"));
        Assert.True(Anim("Eater", "Eat"));

        // Controller2D switching off between 5.9 and 6.1 s shows the attack starting about six
        // seconds after the player comes into view.
        Run("goto 1.8 -0.9", "wait 5.9");
        Assert.True(Anim("Eater", "Idle"));
        Assert.True(Get("Controller2D").activeSelf);
        Run("wait 0.2");
        Assert.False(Get("Controller2D").activeSelf);
    }

    [Fact]
    public void TheWallHidesThePlayerFromTheEater()
    {
        Run("goto 0 1.3", "wait 8");
        Assert.True(Logged("НЕ вижу"));
        Assert.True(Anim("Eater", "Eat"));
        Assert.True(Get("Controller2D").activeSelf);
    }

    [Fact]
    public void WandererStandsThreeSecondsThenRunsAndLosesThePlayerBehindTheWall()
    {
        ZombieManager zombie = Of<ZombieManager>("Zombie");
        Run("wait 4.5");
        // The point is taken after 4.5 s, so the player stands 2.3 units from where the wanderer
        // is at that moment.
        Vector3 seen = Get("Zombie").transform.position + new Vector3(0, 0, 2.3f);
        Run(Goto(seen), "wait 2.9");
        Assert.True(Anim("Zombie", "Idle"));
        Assert.False(Anim("Zombie", "Run"));
        Run("wait 0.2");
        Assert.True(Anim("Zombie", "Run"));

        // Behind the wall the wanderer loses sight and stops exactly where it last saw the player.
        Run("goto 0 2.7");
        WaitUntil(() => !Anim("Zombie", "Run"), 10);
        Assert.True(Logged("НЕ вижу"));
        Assert.Equal(seen, Get("Zombie").transform.position);
        Assert.True(Anim("Zombie", "Idle"));
        // Each look sound plays only once for the whole chase.
        Assert.Equal(1, zombie.look.plays);
        Assert.Equal(1, zombie.phrasesLookAt.plays);
        Assert.Same(zombie.phrasesLookAt, Of<AudioSource>("GameManager").clip);
        WaitUntil(() => Anim("Zombie", "Walk"), 4.1f);
    }

    [Fact]
    public void ASwipeTheWayOfTheArrowWinsAndTheZombieComesBack()
    {
        Attacked();
        Assert.Equal(Get("ZombieAttackPos").transform.position, Get("Player").transform.position);
        Angles("Player", 0, 180);
        string arrow = Arrow();
        // Time runs at half speed while the arrow waits for an answer, and it is back to 1 after
        // the right swipe.
        Assert.Equal(0.5f, Time.timeScale);

        int way = Array.IndexOf(directions, arrow);
        // The arrays map Up, Down, Left and Right to flicks of (0,100), (0,-100), (-100,0) and
        // (100,0).
        Flick(new[] { 0, 0, -100, 100 }[way], new[] { 100, -100, 0, 0 }[way]);
        Assert.Contains("GetHit", Of<Animator>("ZombieGraphics").triggers);
        Assert.True(Get("Controller2D").activeSelf);
        Assert.True(GameManager.Instance.canMove);
        Assert.Equal(1f, Time.timeScale);

        // 6.1 s later the body is dissolving and 2 s after that it is gone; once the player moves
        // away and 10 s pass, it is back near home and partly dissolved.
        Run("wait 6.1");
        Assert.InRange(Dissolve(), 0, 0.99f);
        Run("wait 2");
        Assert.False(Get("Zombie").activeSelf);
        Run("goto -8 0", "wait 10");
        Assert.True(Get("Zombie").activeSelf);
        Assert.InRange(Vector3.Distance(Get("Zombie").transform.position, Get("ZombieHome").transform.position), 0, 2.5f);
        Assert.InRange(Dissolve(), 0.01f, 0.99f);
        Assert.True(Anim("Zombie", "Idle"));

        // One decision only: the walk it starts is not redirected before it ends.
        WaitUntil(() => Anim("Zombie", "Walk"), 4.1f);
        Vector3 target = Of<NavMeshAgent>("Zombie").destination;
        WaitUntil(() => Of<NavMeshAgent>("Zombie").remainingDistance == 0, 20);
        Assert.Equal(target, Of<NavMeshAgent>("Zombie").destination);
    }

    [Fact]
    public void TheNextAttackIgnoresArrowsBeforeItsWindowAndGivesAShorterOne()
    {
        Attacked();
        string arrow = Arrow();
        Run("press " + arrow + "Arrow");
        // Answering with a key instead of a swipe also wins, and the two waits cover death and
        // respawn.
        WaitUntil(() => !Get("Zombie").activeSelf, 9);
        WaitUntil(() => Get("Zombie").activeSelf, 11);

        Attacked();
        // Pressed before this arrow shows, the key is ignored, and GetHit appears just once in the
        // trigger list.
        Run("press " + arrow + "Arrow");
        Assert.Single(Of<Animator>("ZombieGraphics").triggers, "GetHit");
        Arrow();
        int frames = 0;
        for (; Get("ZombieImage4").activeSelf; frames++) Run("wait 0.034");
        // 35 to 37 frames of 0.034 s is a window of about 1.2 to 1.26 s.
        Assert.InRange(frames, 35, 37);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AWrongArrowOrNoAnswerLosesTheGame(bool wrongArrow)
    {
        Attacked();
        string arrow = Arrow();
        // Any direction other than the one shown counts as wrong.
        if (wrongArrow) Run("press " + directions.First(d => d != arrow) + "Arrow");
        Assert.Equal(wrongArrow, Logged("ОШИБКА!!!"));
        Assert.Equal(!wrongArrow, Get("ZombieImage4").activeSelf);

        // Time speed is back to 1 by 1.7 s, but GameOver appears only between 1.7 and 4.5 s.
        Run("wait 1.7");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Get("GameOver").activeSelf);
        Run("wait 2.8");
        Assert.True(Get("GameOver").activeSelf);
        Assert.InRange(Dissolve(), 0, 0.99f);
    }

    [Fact]
    public void SwipeTakesTheLargerDirectionPastItsThreshold()
    {
        Swipe swipe = Of<Swipe>("Zombie");
        Func<string> flags = () => (swipe.SwipeUp ? "Up" : "") + (swipe.SwipeDown ? "Down" : "") + (swipe.SwipeLeft ? "Left" : "") + (swipe.SwipeRight ? "Right" : "");
        Flick(20, 100);
        Assert.Equal("Up", flags());
        Flick(-20, -100);
        Assert.Equal("Down", flags());
        Flick(-100, 60);
        Assert.Equal("Left", flags());
        Flick(100, -60);
        Assert.Equal("Right", flags());
        // Neither 40 nor 30 passes its threshold, so no flag is set; in the other flicks the
        // larger axis wins.
        Flick(40, -30);
        Assert.Equal("", flags());
    }
}
