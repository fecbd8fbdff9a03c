/*
 * Tests three arcade minigames (brick-out, pinball and skee-ball) in the minigame frame. Each
 * scene is built from plain objects by a builder passed to Play. Because Physics does not
 * simulate, the tests play the host's part: they send collision and trigger messages by hand,
 * touch the screen and step frames. They then check the ball, the score and lives labels, and the
 * frame's state. The fields are filled by the builders and read by the tests that follow.
 */
using System;
using System.Linq;
using QuaneTro;
using UnityEngine;
using Xunit;
using static MinigameFrame;

// Issue 13: brick-out, pinball and skee-ball, each in the minigame frame.
public class ArcadeTests : MinigameSceneTest
{
    /// <summary>
    /// Only the objects a test's scene adds are set. A field left over from another builder is not
    /// reused within a test.
    /// </summary>
    GameObject ball, drain, lane, target, zone, bumper;
    GameObject[] blocks, paddles, icons;
    UILabel score, balls;

    // The host's part: both objects get the message, each with the other's collider.
    static void Collide(GameObject a, GameObject b, Vector3 normal = default, string msg = "OnCollisionEnter")
    {
        // Each side gets the other's collider and a single contact whose normal is flipped, so
        // each receiver sees the normal from its own side. DontRequireReceiver lets objects
        // without a handler ignore the message, and msg lets the same call send OnCollisionStay.
        a.SendMessage(msg, new Collision { collider = b.collider, contacts = new[] { new ContactPoint { normal = normal } } }, SendMessageOptions.DontRequireReceiver);
        b.SendMessage(msg, new Collision { collider = a.collider, contacts = new[] { new ContactPoint { normal = -normal } } }, SendMessageOptions.DontRequireReceiver);
    }

    static void Trigger(GameObject a, GameObject area, string msg = "OnTriggerEnter")
    {
        // The object gets the area's collider and the area gets the object's, so scripts on either
        // side react. msg may be OnTriggerExit.
        a.SendMessage(msg, area.collider, SendMessageOptions.DontRequireReceiver);
        area.SendMessage(msg, a.collider, SendMessageOptions.DontRequireReceiver);
    }

    static GameObject Area(string name, string tag = "Untagged", Type script = null)
    {
        // A trigger box with a tag and an optional script. The OutOfBounds tag marks drains.
        var go = Add(null, name, typeof(BoxCollider));
        go.collider.isTrigger = true;
        go.tag = tag;
        if (script != null) go.AddComponent(script);
        return go;
    }

    /// <summary>
    /// Touch phases run Began, then Stationary, with one Host.Step per frame. y is fixed at 100 and
    /// x picks the side: 512 launches a pinball, while 100 swings only the left paddle.
    /// </summary>
    static void TouchFor(float x, int frames) { for (int i = 0; i < frames; i++) { Host.Touch(new Vector2(x, 100), i == 0 ? TouchPhase.Began : TouchPhase.Stationary); Host.Step(); } }

    /// <summary>
    /// The BallHolder is given three icons, and the tests read the balls left from how many icons
    /// are active.
    /// </summary>
    void Icons() { icons = new[] { Add(null, "i0"), Add(null, "i1"), Add(null, "i2") }; Add(null, "rack", typeof(BallHolder)).GetComponent<BallHolder>().balls = icons; }

    void Brickout()
    {
        Add(null, "Brickout", typeof(BrickoutGameScript));
        ball = Add(null, "ball", typeof(Rigidbody), typeof(BoxCollider), typeof(BasePlayer));
        ball.transform.position = new Vector3(0, 1, -8);
        ball.AddComponent<Ball>().startVelocity = new Vector3(1, 0, 1);
        // The blocks get 2 and 1 hit points, so the first needs two hits and the second only one.
        blocks = new[] { 2, 1 }.Select(hp => { var b = Add(null, "block", typeof(BoxCollider), typeof(Damagable), typeof(Block)); b.GetComponent<Damagable>().hitPoints = hp; return b; }).ToArray();
        drain = Area("bottom", "OutOfBounds");
    }

    [Fact]
    public void BrickoutBallKeepsItsSpeedAndClearingTheBlocksWins()
    {
        Play(Brickout);
        var rb = ball.rigidbody;
        // Start velocity (1,0,1) comes out at speed 45 along its direction, that is (45,0,45)/√2.
        Assert.True((rb.velocity - new Vector3(45, 0, 45) / Mathf.Sqrt(2)).magnitude < 1e-3f);
        rb.velocity = new Vector3(3, 2, -4);
        Host.Step();
        // (3,2,-4) loses its y and is rescaled to speed 45: (3,0,-4) has length 5, times 9 gives
        // (27,0,-36).
        Assert.True((rb.velocity - new Vector3(27, 0, -36)).magnitude < 1e-3f);
        Collide(ball, blocks[0]);
        Host.Step();
        Assert.Equal(1, blocks[0].GetComponent<Damagable>().hitPoints);
        Collide(ball, blocks[0]);
        Host.Step();
        // A destroyed object tests false, and breaking the first block scores 10.
        Assert.False(blocks[0]);
        Assert.Equal(("BasePlayState", "10"), (f.On(), f.gui.scoreLabelGO.text));
        Collide(ball, blocks[1]);
        Host.Step();
        // Clearing the last block ends the game with 2 coins and stops the ball.
        Assert.Equal(("BaseResultState", "+2 COINS"), (f.On(), f.gui.CompleteCoinAmount.text));
        Assert.Equal(Vector3.zero, rb.velocity);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void BrickoutBallOutCostsALifeAndTheLastEndsTheGame()
    {
        Play(Brickout);
        // Three lives: each drain shows the lives left and deactivates the ball. After 1.1 s the
        // ball is back at its start only while lives remain.
        for (int life = 2; life >= 0; life--)
        {
            Assert.Equal(new Vector3(0, 1, -8), ball.transform.position);
            ball.transform.position = new Vector3(5, 1, -12);
            Trigger(ball, drain);
            Assert.Equal((false, life.ToString()), (ball.activeSelf, f.gui.livesAmountLabelGO.text));
            Host.Run(1.1f);
            Assert.Equal(life > 0, ball.activeSelf);
        }
        Assert.Equal("BaseResultState", f.On());
        Assert.True(f.end.activeSelf);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void BrickoutOneOfTwoBallsOutCostsOneLifeAndLeavesTheOther()
    {
        GameObject other = null;
        // The second ball keeps its default Ball settings. Draining one ball takes a life (3 to 2)
        // and leaves the other active.
        Play(() => { Brickout(); other = Add(null, "ball2", typeof(Rigidbody), typeof(BoxCollider), typeof(BasePlayer), typeof(Ball)); });
        Trigger(ball, drain);
        Assert.Equal((false, true, "2"), (ball.activeSelf, other.activeSelf, f.gui.livesAmountLabelGO.text));
    }

    void Pinball()
    {
        ball = Add(null, "pinball", typeof(Rigidbody), typeof(BoxCollider), typeof(QuaneTro.Pinball));
        drain = Area("drain", "OutOfBounds");
        bumper = Area("bumper", "Bumper");
        lane = Add(null, "lane_blocker", typeof(CapsuleCollider), typeof(PinballBlocker));
        lane.collider.isTrigger = true;
        target = Add(null, "target", typeof(BoxCollider), typeof(PinballMoveableBlocker));
        target.transform.position = new Vector3(0, 1, 5);
        zone = Add(null, "lane_bottom", typeof(BoxCollider));
        var r = zone.AddComponent<ResetToIdle>();
        r.pball = ball.GetComponent<QuaneTro.Pinball>();
        r.ball_blocker = (CapsuleCollider)lane.collider;
        // One paddle for each screen side, each with a Rigidbody so it can push the ball.
        paddles = new[] { PinballPaddleB.ScreenSide.LEFT, PinballPaddleB.ScreenSide.RIGHT }.Select(s =>
            { var p = Add(null, "paddle", typeof(Rigidbody), typeof(BoxCollider)); p.AddComponent<PinballPaddleB>().side = s; return p; }).ToArray();
        var screen = Add(null, "screen");
        score = Add(screen, "Score", typeof(UILabel)).GetComponent<UILabel>();
        balls = Add(screen, "Balls", typeof(UILabel)).GetComponent<UILabel>();
        screen.AddComponent<PinballScreenScore>();
        Icons();
    }

    /// <summary>
    /// Maps the y angle into [-180,180): 310 becomes (850 % 360) - 180 = -50.
    /// </summary>
    static float Yaw(GameObject p) { return MathF.Round((p.transform.rotation.eulerAngles.y + 540) % 360 - 180); }

    [Fact]
    public void PinballScoresAndDrainsBallByBall()
    {
        int fired = 0;
        // The listener is added before Play and counts one launch per ball, three in all.
        NUBroadcastMessenger.AddListener("pinballFired", () => fired++);
        Play(Pinball);
        var start = ball.transform.position;
        for (int left = 2; left >= 0; left--)
        {
            TouchFor(512, 1);
            // A touch at x=512 fires the ball at 40 along z.
            Assert.Equal(new Vector3(0, 0, 40), ball.rigidbody.velocity);
            ball.transform.position = new Vector3(3, 0, 9);
            Trigger(ball, lane, "OnTriggerExit");
            // Leaving the lane closes it, so the ball cannot roll back.
            Assert.False(lane.collider.isTrigger);
            Collide(ball, bumper);
            Trigger(ball, drain);
            // One bumper hit a round adds 100: for left = 2, 1, 0 the score reads 100, 200, 300.
            Assert.Equal(((300 - 100 * left).ToString(), left.ToString()), (score.text, balls.text));
            Assert.Equal(left, icons.Count(i => i.activeSelf));
            // The lane reopens and the ball returns to its start only while balls remain.
            Assert.Equal(left > 0, lane.collider.isTrigger);
            Assert.Equal(left > 0, ball.transform.position == start);
        }
        Assert.Equal(3, fired);
        // 300 points pay 30 coins.
        Assert.Equal(("BaseResultState", "+30 COINS"), (f.On(), f.gui.CompleteCoinAmount.text));
        // A restart builds a fresh screen; the old one, gone with its level, hears no more.
        UILabel old = score;
        Host.Click(f.endRestart);
        Host.Step(3);
        BaseGameManager.addScore(100);
        // After the restart and three frames, only the new label hears the score: it reads 100
        // while the old one keeps 300.
        Assert.Equal(("300", "100"), (old.text, score.text));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void PinballPaddlesSwingOnTouchAndPushTheBall()
    {
        Play(Pinball);
        TouchFor(100, 10);
        // A touch at x=100 held for 10 frames swings only the left paddle, to -50.
        Assert.Equal((-50f, 0f), (Yaw(paddles[0]), Yaw(paddles[1])));
        Collide(paddles[0], ball, Vector3.back);
        // The swung paddle hitting the ball along back gives the ball a forward z speed between
        // 1.33 and 2.67.
        Assert.InRange(ball.rigidbody.velocity.z, 1.33f, 2.67f);
        Host.Step(10);
        // Ten frames without a touch bring the paddle back to 0.
        Assert.Equal(0f, Yaw(paddles[0]));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void PinballTargetSinksAfterItsHitsAndTheBallComesBackToIdle()
    {
        Play(Pinball);
        TouchFor(512, 1);
        Collide(ball, target);
        Collide(ball, target);
        Host.Step(3);
        // Two hits score 500, and within three frames the target sinks to y = -1.
        Assert.Equal(("500", -1f), (score.text, target.transform.position.y));
        // A weak launch falls back into the lane: idle again, lane open, and it can be fired anew.
        lane.collider.isTrigger = false;
        Collide(ball, zone, default, "OnCollisionStay");
        // The ball resting on lane_bottom with the lane closed reopens the lane and switches the
        // zone off.
        Assert.True(lane.collider.isTrigger && !zone.activeSelf);
        TouchFor(512, 1);
        Assert.Equal(40f, ball.rigidbody.velocity.z);
        Trigger(ball, drain);
        Host.Step(6);
        // After the drain, six frames raise the target back to y = 1.
        Assert.Equal(1f, target.transform.position.y);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void SkeeballScoresItsRingAndTheLastBallEndsTheGame()
    {
        GameObject inPlay = null;
        Play(() =>
        {
            ball = Add(null, "skeeball", typeof(Rigidbody), typeof(BoxCollider));
            var s = ball.AddComponent<Skeeball>();
            s.balls = 2;
            (s.target = Add(null, "rings").transform).position = new Vector3(0, 2, 20);
            inPlay = Area("in_play", "Untagged", typeof(SkeeballInPlay));
            drain = Area("gutter", "Untagged", typeof(SkeeballOutOfBounds));
            Icons();
        });
        TouchFor(300, 1);
        // The first throw leaves one ball shown in the lives label and two icons active, and it
        // flies at 20 along z.
        Assert.Equal(("1", 2, 20f), (f.gui.livesAmountLabelGO.text, icons.Count(i => i.activeSelf), ball.rigidbody.velocity.z));
        Trigger(ball, inPlay);
        ball.transform.position = new Vector3(0.7f, 2, 20);
        Trigger(ball, drain);
        // The ball entered in_play and landed 0.7 from the centre, scoring 40, and play goes on.
        Assert.Equal(("40", "BasePlayState"), (f.gui.scoreLabelGO.text, f.On()));
        TouchFor(300, 1);
        ball.transform.position = new Vector3(0, 2, 20);
        // This throw is not sent through in_play first, so although it lands at the centre the
        // score stays 40. As the last ball, it ends the game with 4 coins.
        Trigger(ball, drain);
        Assert.Equal(("40", "BaseResultState", "+4 COINS"), (f.gui.scoreLabelGO.text, f.On(), f.gui.CompleteCoinAmount.text));
        Assert.Empty(Host.exceptions);
    }
}
