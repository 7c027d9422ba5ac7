// Tests of the rules the jobs rest on: each runs the game's own scripts in a scene built by the
// example's builders, sets a few things up, runs frames and checks the result against the
// scripts' own formulas.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    public RuleTests()
    {
        EngineHost.LogToConsole = false;
    }

    // ---- shared set-up ----

    // Starts a level; with missions off the snake neither talks nor spits, so Teddy stands free at S.
    static void StartLevel(int level, bool missions = true)
    {
        Host.Start(level);
        Managers.Instance.PlayerManager.missionsEnabled = missions;
    }

    static string Run(string command)
    {
        return Host.Run(command);
    }

    static GameObject Teddy { get { return Managers.Instance.PlayerManager.Player; } }

    static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    // A point in the level's coordinates (from Teddy's start, floor top at 0).
    static Vector3 At(float east, float up, float north)
    {
        return SceneCounter.playerPosition + new Vector3(east, up - 0.007f, north);
    }

    // Puts a vision source `offset` from Teddy's feet, facing `angle` degrees away from them.
    static void Aim(DetectPlayer detect, Vector3 offset, float angle)
    {
        Vector3 feet = Teddy.transform.position;
        detect.visionSource.position = feet + offset;
        detect.visionSource.rotation = Quaternion.LookRotation(-offset) * Quaternion.Euler(0, angle, 0);
    }

    static void Near(float expected, float actual, float tolerance = 0.001f)
    {
        Assert.True(Mathf.Abs(expected - actual) <= tolerance, "expected " + expected + " but was " + actual);
    }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.001f)
    {
        Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " but was " + actual);
    }

    static void Near(Color expected, Color actual)
    {
        Near(new Vector3(expected.r, expected.g, expected.b), new Vector3(actual.r, actual.g, actual.b));
    }

    // The stealth bar's fill: its width and height.
    static void Bar(float height, Image fill)
    {
        Near(new Vector3(10, height, 0), new Vector3(fill.rectTransform.sizeDelta.x, fill.rectTransform.sizeDelta.y, 0));
    }

    // ---- 1. DetectPlayer's meter ----

    [Fact]
    public void SightMeterFollowsAngleDistanceVisiblePointsCutoffAndRates()
    {
        StartLevel(2, missions: false);
        Run("run 5");
        DetectPlayer adult = Find<DetectPlayer>("Adult");
        Assert.Equal(0f, adult.PercentDetected);
        float slow = 0.4f * EngineHost.FrameStep, quick = 2f * EngineHost.FrameStep;
        Vector3 near = new Vector3(-8, 6, 0), far = new Vector3(-16, 12, 0), beyond = new Vector3(-16.8f, 12.6f, 0);

        // 60 degrees off a 30 degree cone: angle factor 1 - (60 - 30) / 100 = 0.7; at 10 m, half the
        // 20 m cutoff, the distance factor is 1; every point is seen. The slow meter rises 0.008 a step.
        Aim(adult, near, 60);
        Run("run 10");
        Near(10 * slow, adult.PercentDetected);
        Run("run 100");
        Near(0.7f, adult.PercentDetected);
        Assert.True(adult.Suspicious());
        Assert.False(adult.Detected());

        // At 20 m the distance factor is 10 / 20: 0.35, reached falling at the same slow rate.
        Aim(adult, far, 60);
        Run("run 10");
        Near(0.7f - 10 * slow, adult.PercentDetected);
        Run("run 100");
        Near(0.35f, adult.PercentDetected);

        // A box in front of his feet hides their 20 of the 100 weight points: 0.35 * 0.8 = 0.28,
        // below the 30 % suspicious threshold.
        GameObject blocker = new GameObject("Blocker");
        blocker.transform.position = Teddy.transform.position + new Vector3(-0.4f, 0.3f, 0);
        blocker.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.6f, 1f);
        Run("run 20");
        Near(0.28f, adult.PercentDetected);
        Assert.False(adult.Suspicious());

        // Past the cutoff he is not seen at all (not 0.28 * 20 / 21).
        Aim(adult, beyond, 60);
        Run("run 50");
        Assert.Equal(0f, adult.PercentDetected);

        // Quick detection rises 2 a second, to the cap of 1 (1.3 straight ahead at 10 m), and falls 0.4.
        Object.Destroy(blocker);
        adult.quickDetection = true;
        Aim(adult, near, 0);
        Run("run 10");
        Near(10 * quick, adult.PercentDetected);
        Run("run 15");
        Assert.Equal(1f, adult.PercentDetected);
        Assert.True(adult.Detected());
        Aim(adult, beyond, 0);
        Run("run 10");
        Near(1f - 10 * slow, adult.PercentDetected);
        Assert.False(adult.Detected());
    }

    // ---- 2. StealthDetectionManager's feedback ----

    [Fact]
    public void StealthBarFollowsHighestAdultMeterAndStaysWhenPermanent()
    {
        StartLevel(2, missions: false);
        StealthDetectionManager stealth = Managers.Instance.StealthDetectionManager;
        stealth.permanentDetection = true;
        Image fill = stealth.stealthBarFill;
        CanvasGroup group = stealth.stealthBarCanvas.GetComponent<CanvasGroup>();
        DetectPlayer adult = Find<DetectPlayer>("Adult");
        Run("run 5");
        Near(Color.green, fill.color);
        Bar(0, fill);

        // The feedback is twice the highest meter; the bar is 200 high at 1, green to yellow to red.
        // Meter 0.1 (120 degrees off at 10 m): feedback 0.2, 40 high, 40 % of the way to yellow;
        // the slow heartbeat plays.
        Vector3 near = new Vector3(-8, 6, 0);
        Aim(adult, near, 120);
        string screen = Run("run 60");
        Near(0.1f, adult.PercentDetected);
        Assert.Contains("sound Heartbeat heartbeat 1.00", screen);
        Bar(40, fill);
        Near(new Color(0.4f, 1f - 0.08f * 0.4f, 0.016f * 0.4f), fill.color);
        Assert.Equal(1f, group.alpha);

        // Meter 0.25: half, yellow.
        Aim(adult, near, 105);
        Run("run 60");
        Near(0.25f, adult.PercentDetected);
        Bar(100, fill);
        Near(Color.yellow, fill.color);

        // Seen: full, red, detected, the fast heartbeat.
        Aim(adult, near, 0);
        screen = Run("run 150");
        Assert.Contains("sound HeartbeatFast heartbeatfast 1.00", screen);
        Assert.True(adult.Detected());
        Bar(200, fill);
        Near(Color.red, fill.color);
        Assert.True(stealth.DetectedNonRoomba);

        // Permanent detection: out of sight, the adult's meter falls but the bar stays full.
        Aim(adult, new Vector3(-30, 0, 0), 0);
        Run("run 150");
        Assert.Equal(0f, adult.PercentDetected);
        Bar(200, fill);
        Near(Color.red, fill.color);
        Assert.True(stealth.DetectedNonRoomba);

        // A roomba that sees Teddy (and turns aggressive) is left out: bar empty and green, no heartbeat.
        StartLevel(2, missions: false);
        stealth = Managers.Instance.StealthDetectionManager;
        Find<DetectPlayer>("Adult").enabled = false;
        Find<RoombaAIMove>("Roomba").enabled = false;
        DetectPlayer roomba = Find<DetectPlayer>("Roomba");
        Run("run 5");
        Aim(roomba, new Vector3(-3.2f, 2.4f, 0), 0);
        screen = Run("run 40");
        Assert.Equal(RoombaReactions.RoombaState.Aggressive, Find<RoombaReactions>("Roomba").state);
        Bar(0, stealth.stealthBarFill);
        Near(Color.green, stealth.stealthBarFill.color);
        Assert.Equal(0f, stealth.stealthBarCanvas.GetComponent<CanvasGroup>().alpha);
        Assert.False(stealth.DetectedNonRoomba);
        Assert.DoesNotContain("heartbeat", screen);
    }

    // ---- 3. MissionManager's dialogue counters ----

    static string Said()
    {
        return Find<TextMeshProUGUI>("DialogueText").text;
    }

    static bool DialogueShown()
    {
        return Managers.Instance.HideDialogue.DialogueCanvas.activeSelf;
    }

    // Lets the page scroll out, then pages on with Interact.
    static void Page(int pages = 1, string interact = "Interact")
    {
        for (int i = 0; i < pages; i++)
        {
            Run("run 80");
            Run("run 1 " + interact);
        }
    }

    [Fact]
    public void DialogueCounterHoldsAtPercentLinesAndMovesOnAtDeliveryKeyAndRestart()
    {
        // Level 1 opens at line 0; each page moves the counter on until the objective's % line,
        // where it stays: closing and asking again shows that line again.
        StartLevel(1);
        Run("run 1");
        Assert.Equal(1, SceneCounter.textLineCounter);
        Page(3);
        Run("run 80");
        Assert.Equal(3, SceneCounter.textLineCounter);
        Assert.Equal("Bring me the blue cube. Eat it with <sprite=5>, then roll back.", Said());
        Run("run 1 Interact");
        Assert.False(DialogueShown());
        Assert.True(SceneCounter.cameraPanningRightNow);
        Run("run 1 Jump");
        Run("run 5");
        Assert.False(SceneCounter.cameraPanningRightNow);
        Page();
        Run("run 80");
        Assert.Equal(3, SceneCounter.textLineCounter);
        Assert.Equal("Bring me the blue cube. Eat it with <sprite=5>, then roll back.", Said());
        Run("run 1 Interact");
        Run("run 1 Jump");
        Run("run 5");

        // Delivery moves past the % line to the snake's reply and on to its own % line; closing it
        // eats Teddy and loads level 2, which opens one line further.
        Run("run 70 Vertical=1");
        Run("run 1 Interact");
        Run("run 60 Vertical=-1");
        Assert.Equal(5, SceneCounter.textLineCounter);
        Run("run 80");
        Assert.Equal("Delicious! Now hold still, little bear...", Said());
        Page();
        Run("run 80");
        Assert.Equal(5, SceneCounter.textLineCounter);
        Assert.Equal("Into my mouth you go!", Said());
        Run("run 1 Interact");
        Run("run 270");
        Assert.Equal(2, SceneCounter.sceneCounter);
        Assert.Equal(5, SceneCounter.lineChange);
        Assert.Equal(6, SceneCounter.textLineCounter);
        Run("run 300");
        Assert.Equal("Ptoo! Welcome to the hall.", Said());
        Assert.Equal(7, SceneCounter.textLineCounter);

        // Restart after game over steps back a line, and the reloaded level steps on again: the
        // level's objective line shows again.
        Page(2);
        Run("run 80");
        Assert.Equal(8, SceneCounter.textLineCounter);
        Run("run 1 Interact");
        Run("run 1 Jump");
        Managers.Instance.GameManager.gameOver();
        Assert.Equal(7, SceneCounter.textLineCounter);
        Run("run 350");
        Assert.Equal(8, SceneCounter.textLineCounter);
        Assert.Equal("Keep out of sight and bring me the octopus.", Said());

        // Level 3: closing the "find the key" % line flies no camera while the key is missing; the
        // key moves past that line to the one after it.
        StartLevel(3);
        Run("run 350");
        Page();
        Run("run 80");
        Assert.Equal(11, SceneCounter.textLineCounter);
        Run("run 1 Interact");
        Assert.False(DialogueShown());
        Assert.False(SceneCounter.cameraPanningRightNow);
        Run("run 30 Horizontal=1 Vertical=-1");
        Assert.True(SceneCounter.doorOpen);
        Run("run 80");
        Assert.Equal("Click! The door is open.", Said());
        Assert.Equal(13, SceneCounter.textLineCounter);
        Page();
        Run("run 80");
        Assert.Equal(13, SceneCounter.textLineCounter);
        Assert.Equal("Now bring me the airplane.", Said());
    }

    // ---- 4. ClimbingSource's grid and ClimbingManager's steps ----

    [Fact]
    public void ClimbingGridsAndStepsAcrossLinkedWalls()
    {
        StartLevel(3, missions: false);
        // A wall 1 m wide, far south of the others: too narrow for the usual trim.
        GameObject narrowWall = new GameObject("NarrowWall");
        narrowWall.transform.position = At(5.1f, 2f, -12f);
        narrowWall.AddComponent<BoxCollider>().size = new Vector3(0.2f, 4f, 1f);
        ClimbingSource narrow = new GameObject("NarrowSource").AddComponent<ClimbingSource>();
        narrow.transform.SetParent(narrowWall.transform);
        narrow.transform.localPosition = Vector3.zero;
        narrow.transform.localRotation = Quaternion.Euler(0, -90, 0);
        Run("run 2");
        ClimbingSource a = Find<ClimbingSource>("ClimbingSourceA"), b = Find<ClimbingSource>("ClimbingSourceB");

        // Each 4 m wall (face at x 5, A at z -2..2, B at z 2..6): from 0.4 m off its centre the
        // search walks 6 steps of 0.3 m north and 6 up to the corner, doubles them and counts the
        // start's own to 13 rows of 13, then trims 4 points off each end of every row.
        foreach (var wall in new[] { (a, 0f), (b, 4f) })
        {
            ClimbingSource source = wall.Item1;
            Near(Vector3.right, source.climbingDirection);
            Assert.Equal(13, source.points.Count);
            Assert.All(source.points, row => Assert.Equal(5, row.Count));
            Near(At(4.7f, 3.8f, wall.Item2 + 0.6f), source.points[0][0]);
            Near(At(4.7f, 0.2f, wall.Item2 - 0.6f), source.points[12][4]);
        }
        // The narrow wall: 1 step north, so rows of 3, trimmed down to the middle point.
        Assert.Equal(13, narrow.points.Count);
        Assert.All(narrow.points, row => Assert.Single(row));
        Near(At(4.7f, 0.2f, -12f), narrow.points[12][0]);

        // Walking east into A (along z 0) starts a climb at its nearest point: bottom row, z 0.
        ClimbingManager climbing = Managers.Instance.ClimbingManager;
        CharacterController teddy = Teddy.GetComponent<CharacterController>();
        Run("run 60 Horizontal=1");
        Run("run 20");
        Assert.True(teddy.m_climbingWall);
        Assert.Same(a, climbing.currentSource);
        Assert.Equal(12, climbing.goalNodeIndices.x);
        Assert.Equal(2, climbing.goalNodeIndices.y);
        Near(At(4.7f, 0.2f, 0), Teddy.transform.position);

        // One step: a frame to choose the next point 0.3 m up, five to climb there at 3 m/s.
        Run("run 6 Vertical=1");
        Near(a.points[11][2], Teddy.transform.position);

        // Top edge (no source above): he stays on A's top row.
        Run("run 100 Vertical=1");
        Assert.Same(a, climbing.currentSource);
        Near(a.points[0][2], Teddy.transform.position);
        Assert.True(teddy.m_climbingWall);

        // Left edge with a shelf across the way to B: no clear path there, so he stays on A, at its
        // left end.
        GameObject shelf = new GameObject("Shelf");
        shelf.transform.position = At(4.7f, 3.8f, 2f);
        shelf.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.2f);
        Run("run 30 Horizontal=-1");
        Assert.Same(a, climbing.currentSource);
        Near(a.points[0][0], Teddy.transform.position);
        UnityEngine.Object.Destroy(shelf);

        // Left edge: on to B (A.left) and along it to its own left end, where there is no more.
        Run("run 150 Horizontal=-1");
        Assert.Same(b, climbing.currentSource);
        Near(b.points[0][0], Teddy.transform.position);

        // Right edge of B: back on to A (B.right), to A's right end.
        Run("run 200 Horizontal=1");
        Assert.Same(a, climbing.currentSource);
        Near(a.points[0][4], Teddy.transform.position);

        // Bottom edge with nothing below: 12 steps down, then down once more lets go.
        Run("run 72 Vertical=-1");
        Near(a.points[12][4], Teddy.transform.position);
        Assert.True(teddy.m_climbingWall);
        Run("run 1 Vertical=-1");
        Assert.False(teddy.m_climbingWall);
    }

    // ---- 5. CollectionsManagerScript ----

    [Fact]
    public void CollectedIdentityStaysHiddenAfterALoad()
    {
        // Walking west touches "Collectable (2)": identity 2 is counted and the object removed.
        StartLevel(1, missions: false);
        CollectionsManagerScript collections = Managers.Instance.CollectionsManager;
        string screen = Run("run 40 Horizontal=-1");
        Assert.Contains("sound CollectionsManager collect 1.00", screen);
        Assert.Equal(1, collections.getCollected());
        Assert.Equal(3, collections.totalNumberOfCollectables());
        Assert.Null(GameObject.Find("Collectable (2)"));

        // A two-digit identity, as in a level of ten or more: touched as "(13)", it counts as 13.
        GameObject.Find("Collectable (3)").name = "Collectable (13)";
        Run("run 40 Horizontal=-1");
        Assert.Equal(2, collections.getCollected());

        // The level loads again (restart): the kept manager hides identity 2 and shows 1 and 3.
        Managers.Instance.GameManager.gameOver();
        Run("run 1");
        Transform all = collections.CollectablesObject.transform;
        Assert.False(all.Find("Collectable (2)").gameObject.activeSelf);
        Assert.True(all.Find("Collectable (1)").gameObject.activeSelf);
        Assert.True(all.Find("Collectable (3)").gameObject.activeSelf);
        Assert.Equal(2, collections.getCollected());
    }

    // ---- 6. HatCollectionScript ----

    [Fact]
    public void PuttingOnAHatDropsTheWornOneUnderCollectableHats()
    {
        StartLevel(1, missions: false);
        Transform head = Teddy.transform.Find("humanRig:core/humanRig:chest_lower/humanRig:chest_upper/humanRig:neck/humanRig:head1");
        Transform top = GameObject.Find("topHat").transform, military = GameObject.Find("militaryHat").transform;

        // The top hat goes on the head at its own height (26) and size (0.2), its collider off.
        Run("run 35 Horizontal=1 Vertical=1");
        Assert.Same(head, top.parent);
        Near(new Vector3(0, 26, 0), top.localPosition);
        Near(Vector3.one * 0.2f, top.localScale);
        Assert.False(top.GetComponent<BoxCollider>().enabled);

        // The military hat (16, 0.14) replaces it; the top hat goes back under CollectableHats at its
        // ground height (18.43 there, 0.23 above the floor), small again and touchable.
        Run("run 35 Horizontal=1 Vertical=1");
        Assert.Same(head, military.parent);
        Assert.Equal(1, head.childCount);
        Near(new Vector3(0, 16, 0), military.localPosition);
        Near(Vector3.one * 0.14f, military.localScale);
        Assert.Same(GameObject.Find("CollectableHats").transform, top.parent);
        Near(18.43f, top.localPosition.y);
        Near(At(0, 0.23f, 0).y, top.position.y);
        Near(Vector3.one * 0.005f, top.localScale);
        Assert.True(top.GetComponent<BoxCollider>().enabled);
    }

    // ---- 7. PlaySound's damping and alert ----

    [Fact]
    public void ImpactSoundIsDampedByWallsAndAlertsOnlyTheAIThatHearsIt()
    {
        // The book behind the 0.5 damping wall falls at the start; it alerts roombas only, at
        // volume * 5 / distance, heard from 1 (Agent.hearingThreshold).
        StartLevel(2, missions: false);
        Transform book = GameObject.Find("Book").transform, roomba = GameObject.Find("Roomba").transform;
        Transform adult = GameObject.Find("Adult").transform;
        roomba.GetComponent<RoombaAIMove>().enabled = false;
        roomba.position = At(-6, 0, -3);
        roomba.rotation = Quaternion.identity;
        adult.position = At(-12, 0, -5);
        adult.rotation = Quaternion.identity;

        // Teddy hears it through the wall at 1 * 0.5; the roomba 4 m away across the wall gets
        // 0.5 * 5 / 4 = 0.625 and does not turn.
        string screen = Run("run 60");
        Assert.Contains("sound Book book_thud 0.50", screen);
        Near(Vector3.forward, roomba.forward);

        // Dropped again with the roomba 2 m from it on its side of the wall: 1 * 5 / 2, it turns to
        // face the book (east); the adult, 2.8 m away, is not among those that hear it.
        roomba.position = At(-12, 0, -3);
        book.position = At(-10, 2, -3);
        book.GetComponent<Rigidbody>().velocity = Vector3.zero;
        screen = Run("run 60");
        Assert.Contains("sound Book book_thud 0.50", screen);
        Near(Vector3.right, roomba.forward);
        Near(Vector3.forward, adult.forward);

        // A damping wall beyond the listener does not damp: the roomba 3.5 m west of the book and
        // raised 0.3 m, so the ray on past it would reach the wall, hears 1 * 5 / 3.5 and turns to
        // face the book (east).
        roomba.position = At(-7, 0.3f, -3);
        roomba.rotation = Quaternion.identity;
        book.position = At(-3.5f, 2, -3);
        book.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Run("run 60");
        Near(Vector3.right, roomba.forward);

        // Sliding on along the floor above its fall-over threshold, the vase plays its fall-over
        // sound once, not at every step of the contact.
        ImpactSound vase = Find<ImpactSound>("Vase");
        vase.SoundsForFallOver.Add(new AudioClip("vase_topple", 0.5f));
        vase.FalloverVelocityTheshold = 1f;
        vase.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 1.5f);
        string topple = Assert.Single(Run("run 10").Split('\n'), line => line.Contains("vase_topple"));
        Assert.DoesNotContain(" x", topple);
    }

    // ---- 8. SpriteTranslator by device ----

    [Fact]
    public void ButtonSpritesFollowTheLastUsedDevice()
    {
        StartLevel(1);
        ControlsManager controls = InputController.controlsManager;
        TextMeshProUGUI prompt = Find<TextMeshProUGUI>("CommandPrompt");

        // Paging with the controller's Interact: the next line's <Interact> is the controller sprite.
        Page(1, "InteractMac");
        Assert.Equal(ControlsManager.InputDevice.controller, controls.RecentDevice);
        Page(1, "InteractMac");
        Run("run 80");
        Assert.Equal("Help me and you will be a king too. Press <sprite=12> to go on.", Said());

        // Keyboard and controller in the same frame change nothing; the keyboard alone switches back.
        Run("run 1 Horizontal=1 HorizontalMac=1");
        Assert.Equal(ControlsManager.InputDevice.controller, controls.RecentDevice);
        Run("run 1 Interact");
        Run("run 80");
        Assert.Equal(ControlsManager.InputDevice.keyboard, controls.RecentDevice);
        Assert.Equal("Bring me the blue cube. Eat it with <sprite=5>, then roll back.", Said());

        // The command prompt too: closed with the controller, its skip hint shows the controller's
        // Jump; skipped with the keyboard's Jump, the move hint shows the keyboard's keys.
        Run("run 1 InteractMac");
        Run("run 1");
        Assert.Equal("\n\n\n\n\n\n\n\nPress<sprite=13>   to skip", prompt.text);
        Run("run 1 Jump");
        Run("run 1");
        Assert.StartsWith("move  <sprite=1><sprite=2><sprite=3><sprite=4>", prompt.text);
    }

    // ---- 9. RoombaReactions' states ----

    [Fact]
    public void RoombaGoesCalmSuspiciousAggressiveStaysAggressiveAndAlertsAdults()
    {
        StartLevel(2, missions: false);
        GameObject roomba = GameObject.Find("Roomba");
        RoombaReactions reactions = roomba.GetComponent<RoombaReactions>();
        RoombaAIMove move = roomba.GetComponent<RoombaAIMove>();
        move.enabled = false;
        DetectPlayer sight = roomba.GetComponent<DetectPlayer>();
        Transform adult = GameObject.Find("Adult").transform;
        MeshRenderer detector = reactions.detector.GetComponent<MeshRenderer>();

        // Calm while it sees nothing: green light, grey, free to move, humming.
        string screen = Run("run 5");
        Assert.Equal(RoombaReactions.RoombaState.Calm, reactions.state);
        Assert.True(reactions.safeLight.enabled);
        Assert.False(reactions.dangerLight.enabled);
        Assert.Same(reactions.Grey, detector.material);
        Assert.True(move.canMove);
        Assert.Contains("sound Roomba roomba_hum", screen);

        // Suspicious at a meter of 0.5 (100 degrees off its 50 degree cone, at half its 8 m cutoff):
        // red light and red, still moving.
        Aim(sight, new Vector3(-3.2f, 2.4f, 0), 100);
        Run("run 20");
        Near(0.5f, sight.PercentDetected);
        Assert.Equal(RoombaReactions.RoombaState.Suspicious, reactions.state);
        Assert.True(reactions.dangerLight.enabled);
        Assert.False(reactions.safeLight.enabled);
        Assert.Same(reactions.Red, detector.material);
        Assert.True(move.canMove);

        // Seen fully: aggressive, it stops, sounds the alarm, spins, and the adults turn to it.
        Aim(sight, new Vector3(-3.2f, 2.4f, 0), 0);
        Quaternion before = roomba.transform.rotation;
        screen = Run("run 15");
        Assert.Equal(RoombaReactions.RoombaState.Aggressive, reactions.state);
        Assert.False(move.canMove);
        Assert.Contains("sound Roomba roomba_alarm", screen);
        Assert.NotEqual(before, roomba.transform.rotation);
        Vector3 toRoomba = roomba.transform.position - adult.position;
        Near(new Vector3(toRoomba.x, 0, toRoomba.z).normalized, adult.forward);

        // Out of sight (its eye high above it) the meter falls to 0, yet it stays aggressive.
        sight.visionSource.position = roomba.transform.position + Vector3.up * 50;
        Run("run 150");
        Assert.Equal(0f, sight.PercentDetected);
        Assert.Equal(RoombaReactions.RoombaState.Aggressive, reactions.state);
        Assert.False(move.canMove);
    }

    // ---- 10. RoombaAIMove when stuck ----

    [Fact]
    public void CreepyRoombaTurnsAwayFromTheFenceWithoutCopiesOfItself()
    {
        // The roomba made creepy (a skinned detector, turning about its centre) drives into its
        // fence's triggers and turns away each time it has been stuck there for 50 steps.
        StartLevel(2, missions: false);
        RoombaReactions reactions = Find<RoombaReactions>("Roomba");
        reactions.roombaType = RoombaReactions.RoombaType.Creepy;
        reactions.detector.AddComponent<SkinnedMeshRenderer>();
        Transform roomba = reactions.transform;
        // Its first heading is at most 180 degrees off, so turning more than that takes a turn away.
        float yaw = 0, turned = 0;
        for (int i = 0; i < 80; i++)
        {
            Run("run 10");
            turned += Mathf.Abs(Mathf.DeltaAngle(yaw, roomba.eulerAngles.y));
            yaw = roomba.eulerAngles.y;
        }
        Assert.True(turned > 180f, "turned " + turned);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RoombaAIMove>());
    }

    // ---- 11. RandomAnimationTransition ----

    [Fact]
    public void RandomTransitionFiresAtItsChance()
    {
        // On the creepy doll: at the default chance of 0 it never sets its trigger, at 1 at once.
        StartLevel(1, missions: false);
        Animator doll = Find<Animator>("CreepyDoll");
        RandomAnimationTransition transition = ScriptableObject.CreateInstance<RandomAnimationTransition>();
        transition.TriggerName = "Twitch";
        for (int i = 0; i < 100; i++) { transition.OnStateUpdate(doll, new AnimatorStateInfo(), 0); }
        Assert.DoesNotContain("doll_giggle", Run("run 1"));
        transition.ChanceOfTransistion = 1;
        transition.OnStateUpdate(doll, new AnimatorStateInfo(), 0);
        Assert.Contains("sound CreepyDoll doll_giggle", Run("run 1"));
    }
}
