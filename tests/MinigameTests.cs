/*
 * Tests for the hangman minigame, the match-2 tile, the space runner, the math round and the lane
 * squares, each driven frame by frame through the test host. The hangman tests share state:
 * StartHangman fixes the random seed, swaps in a two-level build list, hooks PlaceHangman so every
 * load of the hangman level builds a fresh game and GUI, and records the minigame broadcasts into
 * heard. Dispose undoes the hook and the list swap. The other tests place their own objects
 * through Host.Place and read private state through Get.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaneTro;
using UnityEngine;
using Xunit;

// Issue: hangman, match-2, the runner, the math round and the lanes.
public class MinigameTests : GameTest
{
    /// <summary>
    /// Reassigned by PlaceHangman on every load of the hangman level, so after a restart these
    /// point at the new objects.
    /// </summary>
    HangMan hang;
    HangManGUI gui;
    /// <summary>
    /// Each broadcast is recorded as "name payload", in arrival order, so tests can check the
    /// latest one with Last.
    /// </summary>
    readonly List<string> heard = new List<string>();
    /// <summary>
    /// Stays null unless StartHangman ran; Dispose uses that to decide whether to restore the build
    /// list.
    /// </summary>
    List<string> levelsBefore;

    /// <summary>
    /// Reads a non-public instance field declared on the object's runtime type; a wrong name makes
    /// GetField return null and the GetValue call then throws.
    /// </summary>
    static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    // The hangman scene: the game and its GUI; level 0 is the main menu.
    void PlaceHangman(string level)
    {
        // The load hook also fires for other levels, such as the landing page the Menu button
        // opens, and must build nothing there.
        if (level != "minigame_hangman") return;
        var go = new GameObject("HangMan");
        hang = go.AddComponent<HangMan>();
        gui = go.AddComponent<HangManGUI>();
        gui.questionRect = new Rect(0.1f, 0.05f, 0.8f, 0.1f);
    }

    void StartHangman()
    {
        // A fixed seed keeps the chosen words the same on every run.
        Random.seed = 7;
        // Host.Reset keeps the build list: set this scene's own and put the old one back after.
        levelsBefore = Host.levels.ToList();
        Host.levels.Clear();
        Host.levels.AddRange(new[] { "page_landing", "minigame_hangman" });
        // Subscribed before the load so the first load already places the game.
        Host.onLevelLoaded += PlaceHangman;
        foreach (string m in new[] { "MinigameEvent", "MinigameScoreUpdate", "MinigameLivesUpdate" })
            NUBroadcastMessenger<string>.AddListener(m, s => heard.Add(m + " " + s));
        Application.LoadLevel("minigame_hangman");
        // Two frames let the newly loaded scene start and show its first word before a test reads
        // it.
        Host.Step(2);
    }

    public override void Dispose()
    {
        // Unhooked before base teardown so a later test's level loads build no hangman objects.
        Host.onLevelLoaded -= PlaceHangman;
        if (levelsBefore != null) { Host.levels.Clear(); Host.levels.AddRange(levelsBefore); }
        base.Dispose();
    }

    /// <summary>
    /// The press lasts exactly one frame and is cleared, so the button is not seen again on later
    /// steps.
    /// </summary>
    static void Press(string button) { Host.guiPress = button; Host.Step(); Host.guiPress = null; }

    string Word() { return Get<string>(hang, "m_word"); }
    string Shown() { return Get<string>(gui, "m_word"); }

    void MissAll(int n)
    {
        // Where is lazy, so Word() is read again for each candidate; IndexOf is case-sensitive, so
        // a letter counts as a miss only if the word lacks it in upper case.
        foreach (char c in "QWERTYUIOPASDFGHJKLZXCVBNM".Where(c => Word().IndexOf(c) < 0).Take(n)) Press(c.ToString());
    }

    [Fact]
    public void HangmanShowsBlanksFillsInAHitAndTakesALifeForAMiss()
    {
        StartHangman();
        string word = Word();
        // Every letter starts hidden: a five-letter word shows "_____".
        Assert.Equal(new string('_', word.Length), Shown());
        Assert.Equal(6, Get<int>(gui, "m_lives"));

        char hit = word[0];
        Press(hit.ToString());
        // The expected string keeps every position holding the hit letter; for a word with two A's
        // pressing A reveals both.
        Assert.Equal(new string(word.Select(c => c == hit ? c : '_').ToArray()), Shown());
        Assert.Equal(6, Get<int>(gui, "m_lives"));

        // The first alphabet letter the word lacks is a guaranteed miss.
        string miss = "QWERTYUIOPASDFGHJKLZXCVBNM".First(c => word.IndexOf(c) < 0).ToString();
        Press(miss);
        Assert.Equal(5, Get<int>(gui, "m_lives"));
        Assert.Equal("MinigameLivesUpdate 5", heard.Last());
        // A letter is pressed once: the same miss again costs nothing.
        Press(miss);
        Assert.Equal(5, Get<int>(gui, "m_lives"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void HangmanFindingTheWordScoresAndBringsAFreshWordWithAllLetters()
    {
        StartHangman();
        for (int n = 1; n <= 2; n++)
        {
            string word = Word();
            // Distinct presses each letter once, so repeated letters cost no extra frames and no
            // letter is pressed twice.
            foreach (char c in word.Distinct()) Press(c.ToString());
            // Ten points per word found: 10 after the first, 20 after the second.
            Assert.Equal(10 * n, Get<int>(gui, "m_score"));
            // Filtered to score messages, since a lives or event message may arrive after the
            // score update.
            Assert.Equal("MinigameScoreUpdate " + 10 * n, heard.Last(h => h.StartsWith("MinigameScore")));
            Assert.NotEqual(word, Word());
            Assert.Equal(new string('_', Word().Length), Shown());
        }
        // Only hits were pressed, so both rounds end with the full six lives.
        Assert.Equal(6, Get<int>(gui, "m_lives"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void HangmanEndsWithNoLivesLeftAndItsButtonsRestartOrLeave()
    {
        StartHangman();
        Press("Menu");
        Assert.Equal("page_landing", Application.loadedLevelName);

        // The scene is loaded directly again rather than through StartHangman, so the hook and
        // listeners are not added twice.
        Application.LoadLevel("minigame_hangman");
        Host.Step(2);
        string word = Word();
        MissAll(6);
        Assert.True(Get<bool>(gui, "m_gameOver"));
        // At game over the GUI reveals the whole word.
        Assert.Equal(word, Shown());
        Assert.Contains("MinigameLivesUpdate 0", heard);
        Assert.Equal("MinigameEvent LevelFinished", heard.Last());

        // Kept to check that Restart destroys the old game rather than resetting it.
        HangMan old = hang;
        Press("Restart");
        Host.Step();
        Assert.Equal("minigame_hangman", Application.loadedLevelName);
        // Unity's overloaded == makes a destroyed component compare equal to null, while hang was
        // refilled by PlaceHangman on the reload.
        Assert.True(old == null && hang != null);
        Assert.False(Get<bool>(gui, "m_gameOver"));
        Assert.Equal(6, Get<int>(gui, "m_lives"));

        MissAll(6);
        // The button is pressed by this exact label, trailing space included.
        Press("Main Menu ");
        Assert.Equal("page_landing", Application.loadedLevelName);
        Assert.Empty(Host.exceptions);
    }

    static Match2Tile PlaceTile()
    {
        Match2Tile tile = null;
        // Host.Place runs the creation inside the host's scene setup; the following Step lets the
        // tile run its start-up before it is used.
        Host.Place(() => tile = new GameObject("Tile").AddComponent<Match2Tile>());
        Host.Step();
        return tile;
    }

    static void AssertFacing(Match2Tile tile, float angle)
    {
        float y = tile.transform.localRotation.eulerAngles.y;
        // Signed difference folded into [-180, 180): y 359.8 against 0 gives ((359.8 % 360) + 540)
        // % 360 - 180 = -0.2, within the half-degree tolerance.
        Assert.True(Mathf.Abs(((y - angle) % 360 + 540) % 360 - 180) < 0.5f, "angle " + y + ", expected " + angle);
    }

    [Fact]
    public void Match2TileFlipsToItsFaceAndBackCallingBackEachTime()
    {
        Match2Tile tile = PlaceTile();
        // A placed tile starts face down, turned 180 degrees.
        AssertFacing(tile, 180);
        var called = new List<Match2Tile>();
        tile.Flip(t => called.Add(t));
        Assert.Equal(Match2Tile.CardState.FLIP, tile.state);
        Host.Run(1);
        Assert.Equal(new[] { tile }, called);
        AssertFacing(tile, 0);
        // The flip also plays the swoosh sound, recorded in the host log.
        Assert.Contains(Host.log, l => l.EndsWith("plays MatchGame_swoosh"));

        tile.Unflip(t => called.Add(t));
        // Unflip sets the state back to IDLE at once, before the turn finishes.
        Assert.Equal(Match2Tile.CardState.IDLE, tile.state);
        Host.Run(1);
        Assert.Equal(2, called.Count);
        AssertFacing(tile, 180);

        // A flip cut short by an unflip is not reported: only the unflip calls back.
        tile.Flip(t => called.Add(null));
        Host.Step(3);
        tile.Unflip(t => called.Add(t));
        Host.Run(1);
        Assert.Equal(new[] { tile, tile, tile }, called);
        AssertFacing(tile, 180);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Match2PauseTurnsAFaceUpTileOverAndUnpauseBringsItBack()
    {
        Match2Tile tile = PlaceTile();
        tile.Flip(null);
        Host.Run(1);
        // Pausing a face-up tile turns it face down and holds it in PAUSED.
        tile.FlipPause();
        Host.Run(0.5f);
        Assert.Equal(Match2Tile.CardState.PAUSED, tile.state);
        AssertFacing(tile, 180);
        // Unpausing returns to the FLIP state and turns the face up again.
        tile.FlipUnPause(null);
        Host.Run(0.5f);
        Assert.Equal(Match2Tile.CardState.FLIP, tile.state);
        AssertFacing(tile, 0);
    }

    [Fact]
    public void Match2MatchSpawnsTheFireworksAndRemovesTheTile()
    {
        GameObject fireworks = Host.SetPrefab("Fireworks", () => new GameObject("Fireworks"));
        Match2Tile tile = PlaceTile();
        tile.fireWorksGO = fireworks;
        tile.transform.position = new Vector3(2, 3, 0);
        // The fireworks clone is expected at the tile's position, and the tile is gone one frame
        // later.
        tile.MatchMade();
        Host.Step();
        Assert.True(tile == null);
        GameObject shown = GameObject.Find("Fireworks(Clone)");
        Assert.Equal(new Vector3(2, 3, 0), shown.transform.position);
        Host.Run(1);
        // The fireworks clone removes itself within a second.
        Assert.True(shown == null);
    }

    [Fact]
    public void RunnerTurnsATouchIntoSidewaysAndVerticalSpeedAndShowsThrustWhileClimbing()
    {
        SpaceRunner runner = null;
        GameObject thrust = null;
        Host.Place(() =>
        {
            runner = new GameObject("Ship").AddComponent<SpaceRunner>();
            thrust = new GameObject("Thrust");
            thrust.transform.parent = runner.transform;
            runner.thrustGO = thrust;
        });
        Host.Step();
        Vector3 p = runner.transform.position;
        // Up and right of the centre: half speed on each axis (scalars 5), forward speed 10.
        Host.Touch(new Vector2(Screen.width * 0.75f, Screen.height * 0.75f), TouchPhase.Stationary);
        Host.Step();
        Vector3 d = runner.transform.position - p;
        Assert.True(Vector3.Distance(new Vector3(0.125f, 0.125f, 0.5f), d) < 1e-4f, d.ToString());
        Assert.True(thrust.activeSelf);

        // No touch: it sinks, keeping its sideways speed, and the thrust goes out.
        p = runner.transform.position;
        Host.Step();
        d = runner.transform.position - p;
        // Sideways and forward steps stay as before while the vertical step turns to -0.25.
        Assert.True(Vector3.Distance(new Vector3(0.125f, -0.25f, 0.5f), d) < 1e-4f, d.ToString());
        Assert.False(thrust.activeSelf);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void MathRoundGivesEachSpawnedObjectTheNextQuestionInTurn()
    {
        Host.SetPrefab("Rock", () =>
        {
            var rock = new GameObject("Rock");
            var label = new GameObject("Label");
            label.AddComponent<UILabel>();
            label.transform.parent = rock.transform;
            return rock;
        });
        Host.Place(() =>
        {
            var round = new GameObject("Round").AddComponent<MathRound>();
            round.objectPrefabs = new[] { (GameObject)Resources.Load("Rock") };
            // Three objects over two questions: the third wraps back to the first, so the
            // questions shown run 0, 1, 0.
            round.numObjects = 3;
            round.mathObject = new[] { new MathQuestion { question = "3 + 4", answer = 7 }, new MathQuestion { question = "9 - 5", answer = 4 } };
        });
        // Five seconds gives the round time to spawn all three objects.
        Host.Run(5);
        var shown = Object.FindObjectsOfType<Mathstroid>().Select(m => m.GetComponentInChildren<UILabel>().text);
        Assert.Equal(new[] { "3 + 4", "9 - 5", "3 + 4" }, shown);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void BuildingOnALaneSquareGivesTheTowerItsLaneAndKeepsTheGold()
    {
        GameObject tank = Host.SetPrefab("Tank", () => new GameObject("Tank", typeof(LaneTank)));
        LaneSquare square = null;
        Host.Place(() =>
        {
            square = new GameObject("Square").AddComponent<LaneSquare>();
            square.laneIndex = 2;
            square.spawnOffset = new Vector3(0, 1, 0);
            square.transform.position = new Vector3(5, 0, 0);
        });
        square.buildTower(tank, 30);
        // The tower takes the square's lane index.
        Assert.Equal(2, square.m_tower.GetComponent<LaneTank>().laneIndex);
        // Placed at the square's position plus its spawn offset: (5, 0, 0) + (0, 1, 0) = (5, 1,
        // 0).
        Assert.Equal(new Vector3(5, 1, 0), square.m_tower.transform.position);
        // Building is given a cost of 30 and the square still reports 30 gold afterwards.
        Assert.Equal(30, square.m_gold);
    }
}
