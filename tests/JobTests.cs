// One test for each job of the game (the jobs list of the project): each starts a scene with the
// example's own builders (Host.Start), plays it with typed commands (Host.Run) as a player would,
// and checks what the job yields on the screen or in the live objects. Spots are metres east and
// north of Teddy's start, as in the layout comment of example/Scenes.cs.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every fact starts its own scene with Host.Start, drives it only through Host.Run commands ("run
/// N axes", "click", "set"), and asserts on the returned screen text or on live objects. Every fact
/// also checks at least once that EngineHost.Errors is empty.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for each fact, so console logging is switched off again before
    /// every one.
    /// </summary>
    public JobTests() { EngineHost.LogToConsole = false; }

    /// <summary>
    /// The player is looked up on each read, so after a level load or restart it returns the
    /// current player object rather than one held from before.
    /// </summary>
    static GameObject Teddy { get { return Managers.Instance.PlayerManager.Player; } }

    /// <summary>
    /// Only east and north are offset; the height stays at the start's. Spot(21.5f, -2f) is 21.5 m
    /// east and 2 m south of Teddy's start.
    /// </summary>
    static Vector3 Spot(float east, float north) { return SceneCounter.playerPosition + new Vector3(east, 0f, north); }

    /// <summary>
    /// GameObject.Find returns only active objects, so this turns false as soon as the dialogue
    /// canvas is deactivated, not only when it is destroyed.
    /// </summary>
    static bool Talking { get { return GameObject.Find("Dialogue Canvas") != null; } }

    // Runs the commands and returns their screens, one after another.
    static string Play(params string[] commands) { return string.Join("\n", commands.Select(Host.Run)); }

    // Runs frame by frame until the condition holds; returns the screens.
    static string RunUntil(Func<bool> done, int max = 600)
    {
        // Each frame adds one screen and a trailing newline, so three frames give three lines; a
        // condition already true gives an empty string.
        string log = "";
        // The condition is checked before each frame, and the loop stops quietly after max frames,
        // 600 by default. A condition that never comes true fails only at the caller's next
        // assertion.
        for (int i = 0; i < max && !done(); i++) { log += Host.Run("run 1") + "\n"; }
        return log;
    }

    // Waits for the snake's dialogue, pages through it with Interact, and skips a camera path with Jump.
    static string Talk()
    {
        // One frame always runs first, so the log holds at least one screen even when the dialogue
        // is already open.
        string log = Play("run 1");
        // Waits at most 40 × 20 = 800 frames for the dialogue canvas. If it never shows, the
        // paging loop below does nothing.
        for (int i = 0; i < 40 && !Talking; i++) { log += "\n" + Play("run 20"); }
        // Each page gets 80 frames to scroll its text out and then a one-frame Interact. Paging
        // stops once the canvas is gone, or after 10 pages.
        for (int i = 0; i < 10 && Talking; i++) { log += "\n" + Play("run 80", "run 1 Interact"); }
        // Jump is pressed only while a camera pan is running, so it reaches Teddy only when there
        // is a pan to skip.
        return SceneCounter.cameraPanningRightNow ? log + "\n" + Play("run 1 Jump") : log;
    }

    // From the start: eats the item in the closet to the north, rolls it into the snake, pages through
    // its lines and, in the next level, through the first talk after the snake spits Teddy out.
    static string Deliver()
    {
        // Walks 70 frames north, eats with Interact, waits 30 frames, then rolls 60 frames south
        // to the snake. The first Talk pages the snake's lines up to the level load; the second
        // pages the next level's opening talk.
        return Play("run 70 Vertical=1", "run 1 Interact", "run 30", "run 60 Vertical=-1") + "\n" + Talk() + "\n" + Talk();
    }

    // The last line of the screens that starts with the prefix ("teddy:", "sight Adult", ...).
    static string Last(string screens, string prefix) { return screens.Split('\n').Last(l => l.StartsWith(prefix)); }

    // How far Teddy moves while the commands run.
    static Vector3 Move(params string[] commands)
    {
        // The difference is taken in world space and includes height, which the jump check reads
        // through its y.
        Vector3 start = Teddy.transform.position;
        Play(commands);
        return Teddy.transform.position - start;
    }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        // With a tolerance of 0 the positions must match exactly; the game-over and pause checks
        // use this to show that Teddy did not move at all.
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", was " + actual);
    }

    [Fact]
    public void MainMenu()
    {
        // Scene 0 is the main menu.
        Host.Start(0);
        // The menu buttons are not listed after 10 frames, but they are after 60, with StartButton
        // selected.
        Assert.DoesNotContain("buttons:", Play("run 10"));
        string menu = Play("run 50");
        Assert.Contains("TeamIcon: a student team", menu);
        Assert.Contains("buttons: StartButton CreditsButton SettingsButton QuitButton\nselected: StartButton", menu);
        string credits = Play("click CreditsButton");
        Assert.Contains("CreditsText: Made by the team.", credits);
        Assert.Contains("selected: ExitCreditsButton", credits);
        Assert.DoesNotContain("CreditsText", Play("click ExitCreditsButton"));
        Assert.Contains("buttons: MenuSettingsBackButton\n", Play("click SettingsButton"));
        // Backing out of settings brings up the Logo screen without the team icon shown on the
        // first start.
        string reloaded = Play("click MenuSettingsBackButton");
        Assert.Contains("Logo: Teddy and King Snake", reloaded);
        Assert.DoesNotContain("TeamIcon", reloaded);
        // After 60 frames, one frame of JumpWin does not leave the menu; the next frame of JumpMac
        // loads scene 1.
        Assert.DoesNotContain("scene 1", Play("run 60", "run 1 JumpWin"));
        Assert.StartsWith("scene 1", Play("run 1 JumpMac"));
        Assert.Empty(EngineHost.Errors);
        // Quitting is checked twice from fresh starts, once with QuitButton and once with escape.
        // Each time the last screen ends with "QUIT".
        Host.Start(0);
        Assert.EndsWith("QUIT", Play("run 60", "click QuitButton"));
        Host.Start(0);
        Assert.EndsWith("QUIT", Play("run 1 escape"));
    }

    [Fact]
    public void MovingTeddy()
    {
        Host.Start(2);
        // 300 frames pass before any input, and forward input still moves Teddy nowhere until the
        // snake's talk is paged through.
        Play("run 300");
        Near(Vector3.zero, Move("run 20 Vertical=1"));
        Talk();
        Transform cam = Camera.main.transform;
        // 30 frames of Mouse_X=1 bring the camera yaw to about 90 degrees, so forward input then
        // moves Teddy east.
        Play("run 30 Mouse_X=1");
        Assert.InRange(cam.eulerAngles.y, 89f, 91f);
        // A run covers 1.6 m in 20 frames. Walking backwards with Walk covers half that, 0.8 m.
        Near(new Vector3(1.6f, 0, 0), Move("run 20 Vertical=1"));
        // The camera must stay 4.3 to 4.6 m from a point half a metre above Teddy.
        Assert.InRange(Vector3.Distance(cam.position, Teddy.transform.position + Vector3.up * 0.5f), 4.3f, 4.6f);
        Near(new Vector3(-0.8f, 0, 0), Move("run 20 Vertical=-1 Walk"));
        Play("run 30 Vertical=1");
        // In the ooze, forward input covers 0.8 m in 20 frames, half the 1.6 m of a normal run.
        Near(new Vector3(0.8f, 0, 0), Move("run 20 Vertical=1"));
        Assert.True(Teddy.GetComponent<CharacterController>().inOoze);
        float ground = Teddy.transform.position.y;
        // A jump and 59 more frames leave Teddy 0.02 to 0.3 m above the ground he jumped from,
        // just before landing.
        Play("run 40 Vertical=1", "run 1 Jump", "run 59");
        Assert.InRange(Teddy.transform.position.y, ground + 0.02f, ground + 0.3f);
        Assert.True(Move("run 1 Jump", "run 5").y > 0.2f, "the jump pressed just before landing is kept");
        Rigidbody body = Teddy.GetComponent<Rigidbody>();
        // Holding Jump in the air glides, with a fall speed between 0 and -1.75. Jump with Walk
        // dives at -8 to -8.25.
        Assert.Contains("gliding", Play("run 40 Jump"));
        Assert.InRange(body.velocity.y, -1.75f, 0f);
        Assert.Contains("diving", Play("run 3 Jump Walk"));
        Assert.InRange(body.velocity.y, -8.25f, -8f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void KingSnakesMission()
    {
        Host.Start(1);
        // After 25 frames only the start of the line is typed; after 60 more, the whole line is
        // shown.
        string part = Play("run 25"), full = Play("run 60");
        Assert.Contains("DialogueText: Psst!", part);
        Assert.DoesNotContain("I am King Snake.", part);
        Assert.Contains("DialogueText: Psst! Down here, little bear. I am King Snake.", full);
        string talk = Talk();
        // With the keyboard, Interact shows as sprite 5. Paging once with InteractMac shows it as
        // sprite 12 on the next line.
        Assert.Contains("DialogueText: Bring me the blue cube. Eat it with <sprite=5>, then roll back.", talk);
        Assert.Contains("CommandPrompt: Press<sprite=7> to skip\nObjectiveText: Get the blue cube and bring it back to King Snake.", talk);
        Assert.False(SceneCounter.cameraPanningRightNow);
        Assert.Contains("Eat it with <sprite=12>", Play("run 1 InteractMac", "run 80"));
        // Interact closes the talk and Jump skips the pan; one frame later the move prompt shows.
        Assert.Contains("CommandPrompt: move <sprite=1>", Play("run 1 Interact", "run 1 Jump", "run 1"));
        // A copy of BLUE_CUBE is placed 20 m west and 20 m south, away from the route north, so
        // eating and delivery are checked with a second cube present.
        UnityEngine.Object.Instantiate(GameObject.Find("BLUE_CUBE")).transform.position = Spot(-20f, -20f);
        Assert.Contains("CommandPrompt: eat <sprite=5>", Play("run 70 Vertical=1"));
        // Interact eats the cube and Teddy is reported rolling with it. Heading back south shows
        // the roll prompt, and reaching the snake starts its reply.
        Assert.Contains("rolling eaten", Play("run 1 Interact", "run 30"));
        Assert.Contains("CommandPrompt: roll", Play("run 10 Vertical=-1"));
        Assert.Contains("DialogueText: Delicious! Now hold still, little bear...", Play("run 50 Vertical=-1", "run 80"));
        // Two talks cover the snake's gulp and spit, the load of scene 2 and that level's first
        // lines and objective.
        string next = Talk() + Talk();
        Assert.Contains("sound King Snake snake_gulp", next);
        Assert.Contains("sound King Snake snake_spit", next);
        Assert.Contains("scene 2", next);
        Assert.Contains("DialogueText: Ptoo! Welcome to the hall.", next);
        Assert.Contains("ObjectiveText: Get the octopus", next);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Ending()
    {
        Host.Start(5);
        // Walking 70 frames north starts a camera pan. During the pan the camera is more than 8 m
        // from Teddy and scene 5 stays loaded until scene 6 loads.
        Play("run 70 Vertical=1");
        Assert.True(SceneCounter.cameraPanningRightNow);
        Assert.StartsWith("scene 5", Play("run 200"));
        Assert.True(Vector3.Distance(Camera.main.transform.position, Teddy.transform.position) > 8f);
        Assert.StartsWith("scene 6", Play("run 60"));
        // Waits for the dialogue, then pages twice, each page after 80 frames of scrolling.
        string talk = RunUntil(() => Talking) + Play("run 80", "run 1 Interact", "run 80", "run 1 Interact", "run 1");
        Assert.Contains("sound King Snake snake_spit", talk);
        Assert.Contains("DialogueName: Teddy Plush", talk);
        Assert.Contains("DialogueText: At last! The snake works for me now.", talk);
        Assert.Contains("DialogueText: Snake, bring me every toy in this house. Long live King Teddy!", talk);
        Assert.False(Talking);
        Assert.True(SceneCounter.endingGame);
        // With the ending set, credits are not shown within 480 frames but are shown within 30
        // more.
        Assert.DoesNotContain("CreditsText", Play("run 480"));
        Assert.Contains("CreditsText: King Teddy rules the house.", Play("run 30"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Stealth()
    {
        Host.Start(2);
        Talk();
        StealthDetectionManager stealth = Managers.Instance.StealthDetectionManager;
        Image bar = stealth.stealthBarFill;
        // Teddy is placed 21.5 m east and 2 m south of the start, inside the adult's sight.
        Teddy.transform.position = Spot(21.5f, -2f);
        // The heartbeat has played by the time the bar fill is 20 high, a tenth of its full 200.
        // The bar is green at that point.
        Assert.Contains("sound Heartbeat heartbeat", RunUntil(() => bar.rectTransform.sizeDelta.y >= 20f));
        Assert.True(bar.color.g > 0.9f && bar.color.r < 0.3f, "green at a low meter: " + bar.color);
        // The first rise of the meter also pauses the game, at time scale 0, and shows the
        // instinct tutorial prompt.
        string tutorial = Play("run 20");
        Assert.Contains("time scale 0", tutorial);
        Assert.Contains("CommandPrompt: Your instincts are telling you someone is nearby", tutorial);
        RunUntil(() => bar.rectTransform.sizeDelta.y >= 100f);
        Assert.True(bar.color.r > 0.9f && bar.color.g > 0.85f && bar.color.b < 0.1f, "yellow at half: " + bar.color);
        RunUntil(() => bar.rectTransform.sizeDelta.y >= 200f);
        Assert.True(bar.color.r > 0.9f && bar.color.g < 0.1f, "red at full: " + bar.color);
        // At full detection the vignette intensity is 0.52.
        Assert.Equal(0.52f, stealth.screenEffects.vignette.settings.intensity, 3);
        string seen = Play("run 100");
        Assert.Contains("sight Adult 1.00 suspicious detected", seen);
        Assert.Contains("sound HeartbeatFast heartbeatfast", seen);
        Assert.Equal("Red", GameObject.Find("Adult").GetComponent<MeshRenderer>().material.name);
        Teddy.transform.position = Spot(0f, 0f);
        // At the start spot the meter falls from 1.00 at the slow rate of 0.008 a frame, so 50
        // frames bring it to 0.60, still suspicious.
        Assert.Equal("sight Adult 0.60 suspicious", Last(Play("run 50"), "sight Adult"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Caught()
    {
        Host.Start(2);
        Talk();
        // Running east for 450 frames ends with Teddy parented to the adult's Hands and the camera
        // to its CameraHold.
        Play("run 450 Horizontal=1");
        Transform adult = GameObject.Find("Adult").transform;
        Assert.Same(adult.Find("Hands"), Teddy.transform.parent);
        Assert.Same(adult.Find("CameraHold"), Camera.main.transform.parent);
        string over = Play("run 150");
        Assert.Contains("time scale 0", over);
        Assert.Contains("GameOverText: Teddy was caught!\nbuttons: RestartButton GameOverMainMenuButton\nselected: RestartButton", over);
        // During game over, movement input and Pause change nothing: no pause menu appears and
        // Teddy stays exactly where he was held.
        Vector3 held = Teddy.transform.position;
        Assert.DoesNotContain("Paused", Play("run 20 Horizontal=1", "run 1 Pause"));
        Near(held, Teddy.transform.position, 0f);
        // Restart reloads scene 2 at time scale 1 with the fade canvas fully transparent.
        Assert.StartsWith("scene 2  time scale 1", Play("click RestartButton"));
        Assert.Equal(0f, GameObject.Find("FadeCanvas").GetComponent<CanvasGroup>().alpha);
        Assert.Contains("DialogueText: Keep out of sight and bring me the octopus.", Talk());
        // 18 m east and 2 m south of the start, the adult's steps are heard at 1.00. He walks east
        // past the 11 m mark toward Teddy and catches him again within 200 frames.
        Teddy.transform.position = Spot(18f, -2f);
        Assert.Contains("sound Adult adult_step 1.00", Play("run 60"));
        Assert.True(GameObject.Find("Adult").transform.position.x > Spot(11f, 0).x, "the adult walks up to him");
        Assert.Contains("GameOverText", Play("run 200"));
        Assert.Empty(EngineHost.Errors);
        Assert.StartsWith("scene 0", Play("click GameOverMainMenuButton"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Roombas()
    {
        Host.Start(2);
        GameObject roomba = GameObject.Find("Roomba"), old = GameObject.Find("OldRoomba");
        // The start pose and the old roomba's distance to Teddy are recorded before any frame
        // runs. The old roomba is turned to 45 degrees first.
        Vector3 start = roomba.transform.position;
        float gap = Vector3.Distance(old.transform.position, Teddy.transform.position);
        old.transform.rotation = Quaternion.Euler(0, 45, 0);
        Assert.Contains("sound Roomba roomba_hum", Play("run 60"));
        // For the first 60 frames the roomba only turns: its yaw passes 5 degrees while it moves
        // less than 0.1 mm.
        Assert.True(roomba.transform.eulerAngles.y > 5f && Vector3.Distance(roomba.transform.position, start) < 1e-4f, "turns first");
        Assert.True(Vector3.Distance(old.transform.position, Teddy.transform.position) < gap / 2f, "the old roomba drifts to Teddy");
        Talk();
        Assert.InRange(Vector3.Distance(start, roomba.transform.position), 0.5f, 8f);
        // Teddy is put 3 m straight ahead of the roomba. The first state it leaves Calm for is
        // Suspicious, with the danger light on and the detector red.
        Teddy.transform.position = roomba.transform.position + roomba.transform.forward * 3f;
        RoombaReactions reactions = roomba.GetComponent<RoombaReactions>();
        Assert.EndsWith("suspicious", Last(RunUntil(() => reactions.state != RoombaReactions.RoombaState.Calm), "sight Roomba"));
        Assert.True(reactions.dangerLight.enabled && !reactions.safeLight.enabled);
        Assert.Equal("Red", reactions.detector.GetComponent<MeshRenderer>().material.name);
        // One extra frame is run after the roomba turns Aggressive so that the alarm's screen is
        // in the text searched.
        Assert.Contains("sound Roomba roomba_alarm", RunUntil(() => reactions.state == RoombaReactions.RoombaState.Aggressive) + Play("run 1"));
        float yaw = roomba.transform.eulerAngles.y;
        Play("run 20");
        // While aggressive it spins 60 to 80 degrees in 20 frames.
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(yaw, roomba.transform.eulerAngles.y)), 60f, 80f);
        Transform adult = GameObject.Find("Adult").transform;
        // Height is dropped so that only the adult's heading counts. The adult must face the
        // roomba within 2 degrees.
        Vector3 toRoomba = Vector3.Scale(roomba.transform.position - adult.position, new Vector3(1, 0, 1));
        Assert.True(Vector3.Angle(adult.forward, toRoomba) < 2f, "the adult turns to the alarm");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SoundAndHearing()
    {
        Host.Start(2);
        string talk = Talk();
        // During the opening talk the book's thud is heard at 0.50 and the snake's voice at 1.00.
        Assert.Contains("sound Book book_thud 0.50", talk);
        Assert.Contains("sound King Snake snake_talk 1.00", talk);
        Assert.Contains("sound CreepySoundNode creepy_whisper", talk);
        Assert.Contains("sound CreepyDoll doll_giggle", talk);
        // 55 frames south-west, then e twice, knocks the vase at volume 1.00. The adult turns to
        // the vase within 2 degrees on the ground plane.
        string walk = Play("run 55 Horizontal=-1 Vertical=-1", "run 1 e", "run 1 e", "run 30");
        Assert.Contains("sound Teddy step_", walk);
        Assert.Contains("sound Vase vase_knock 1.00", walk);
        Transform adult = GameObject.Find("Adult").transform;
        Vector3 toVase = Vector3.Scale(GameObject.Find("Vase").transform.position - adult.position, new Vector3(1, 0, 1));
        Assert.True(Vector3.Angle(adult.forward, toVase) < 2f, "the adult turns to the knock");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Climbing()
    {
        Host.Start(3);
        Talk();
        // 70 frames east bring Teddy onto ClimbingSourceA.
        Assert.Contains("climbing", Play("run 70 Horizontal=1"));
        ClimbingManager climbing = Managers.Instance.ClimbingManager;
        Assert.Equal("ClimbingSourceA", climbing.currentSource.name);
        // The first Interact lets go of the wall and the second takes hold again, as read from the
        // last "teddy:" line each time.
        Assert.DoesNotContain("climbing", Last(Play("run 1 Interact", "run 10"), "teddy:"));
        Assert.Contains("climbing", Last(Play("run 1 Interact", "run 10"), "teddy:"));
        float y = Teddy.transform.position.y;
        // Climbing up plays the suction sound at 0.10 and lifts Teddy more than 1.5 m in 40
        // frames.
        Assert.Contains("sound Teddy suction_on 0.10", Play("run 40 Vertical=1"));
        Assert.True(Teddy.transform.position.y > y + 1.5f, "climbs up");
        // 70 frames of moving left cross onto ClimbingSourceB, past 3 m north.
        Play("run 70 Horizontal=-1");
        Assert.Equal("ClimbingSourceB", climbing.currentSource.name);
        Assert.True(Teddy.transform.position.z > Spot(0, 3f).z, "crossed to B");
        // Jump lets go and Teddy lands on the ground. Pushing east for 10 frames takes hold of the
        // wall again, and 60 frames down bring him back to the ground.
        Assert.EndsWith("grounded active", Last(Play("run 1 Jump", "run 40"), "teddy:"));
        Assert.Contains("climbing", Last(Play("run 10 Horizontal=1"), "teddy:"));
        Assert.EndsWith("grounded active", Last(Play("run 60 Vertical=-1"), "teddy:"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Collectables()
    {
        Host.Start(1);
        Talk();
        // 40 frames north touch Collectable (1), which is removed and counted as the first
        // collected.
        Assert.Contains("sound CollectionsManager collect 1.00", Play("run 40 Vertical=1"));
        Assert.Null(GameObject.Find("Collectable (1)"));
        Assert.Equal(1, Managers.Instance.CollectionsManager.getCollected());
        Assert.Contains("scene 2", Deliver());
        // GameObject.Find skips inactive objects, so EngineHost.Objects is searched to show that
        // scene 2's Collectable (1) exists but is hidden.
        Assert.False(EngineHost.Objects.Single(g => g.name == "Collectable (1)").activeSelf);
        Assert.NotNull(GameObject.Find("Collectable (2)"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Hats()
    {
        Host.Start(1);
        Talk();
        // The head bone's path under Teddy; hats are counted as its children.
        const string headPath = "humanRig:core/humanRig:chest_lower/humanRig:chest_upper/humanRig:neck/humanRig:head1";
        Transform head = Teddy.transform.Find(headPath);
        // Each 35-frame walk north-east picks up the next hat. The head holds only one hat at a
        // time, and the top hat goes back under CollectableHats.
        Play("run 35 Horizontal=1 Vertical=1");
        Assert.Equal("topHat", Assert.Single(head.Cast<Transform>()).name);
        Play("run 35 Horizontal=1 Vertical=1");
        Assert.Equal("militaryHat", Assert.Single(head.Cast<Transform>()).name);
        Assert.Equal("CollectableHats", GameObject.Find("topHat").transform.parent.name);
        // Teddy walks back south-west to the start before Deliver. The military hat is still on
        // his head after the load of scene 2.
        Assert.Contains("scene 2", Play("run 70 Horizontal=-1 Vertical=-1") + Deliver());
        Assert.Equal("militaryHat", Assert.Single(Teddy.transform.Find(headPath).Cast<Transform>()).name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void KeyAndDoor()
    {
        Host.Start(3);
        Talk();
        GameObject door = GameObject.Find("Door");
        Assert.True(door.transform.Find("ClosedDoor").gameObject.activeSelf);
        // 25 frames south-east pick up the key; the door's open model then replaces the closed one
        // and the snake says so.
        Assert.Contains("DialogueText: Click! The door is open.", Play("run 25 Horizontal=1 Vertical=-1", "run 80"));
        Assert.True(door.transform.Find("OpenDoor").gameObject.activeSelf);
        Assert.False(door.transform.Find("ClosedDoor").gameObject.activeSelf);
        Assert.Contains("DialogueText: Now bring me the airplane.", Talk());
        Managers.Instance.GameManager.gameOver();   // the level reloads as the game-over menu's Restart does it
        Play("run 1");
        // The Door is looked up again after the reload rather than reusing the earlier reference.
        // The reloaded door is still open.
        door = GameObject.Find("Door");
        Assert.True(door.transform.Find("OpenDoor").gameObject.activeSelf);
        Assert.False(door.transform.Find("ClosedDoor").gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Settings()
    {
        Host.Start(1);
        Talk();
        PostProcessingProfile profile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
        // All four post-processing effects start on.
        Assert.True(profile.antialiasing.enabled && profile.ambientOcclusion.enabled && profile.colorGrading.enabled && profile.screenSpaceReflection.enabled);
        string panel = Play("run 1 Pause", "click PauseSettingsButton");
        Assert.Contains("SensitivitySlider=5 ToggleCameraInverted=off ToggleCameraAssist=off ToggleAntiAliasing=on ToggleAmbientOcclusion=on ToggleColorGrading=on ToggleScreenSpaceReflections=on", panel);
        Assert.Contains("selected: SensitivitySlider", panel);
        // Turning anti-aliasing off in the panel turns it off in the camera's profile at once.
        Play("set ToggleCameraInverted on", "set SensitivitySlider 8", "set ToggleAntiAliasing off");
        Assert.False(profile.antialiasing.enabled);
        // Back closes the settings panel and returns the selection to PauseSettingsButton.
        string back = Play("run 1 Back");
        Assert.DoesNotContain("SettingsTitle", back);
        Assert.Contains("selected: PauseSettingsButton", back);
        Assert.Contains("scene 2", Play("run 1 Pause") + Deliver());
        Assert.False(Camera.main.GetComponent<PostProcessingBehaviour>().profile.antialiasing.enabled);
        // After Deliver, the panel in scene 2 still shows sensitivity 8 and inverted camera.
        Assert.Contains("SensitivitySlider=8 ToggleCameraInverted=on", Play("run 1 Pause", "click PauseSettingsButton", "run 1 Back", "run 1 Pause"));
        float yaw = Camera.main.transform.eulerAngles.y;
        Play("run 10 Mouse_X=1");
        // -48 degrees in 10 frames is 4.8 a frame, 8/5 of the 3 a frame implied by the 90 degrees
        // in 30 frames of MovingTeddy, with the sign turned by the inversion.
        Assert.InRange(Mathf.DeltaAngle(yaw, Camera.main.transform.eulerAngles.y), -48.5f, -47.5f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Pause()
    {
        Host.Start(1);
        Talk();
        Vector3 p = Teddy.transform.position;
        // While paused, time scale is 0 and 10 frames of forward input leave Teddy exactly in
        // place.
        string paused = Play("run 1 Pause", "run 10 Vertical=1");
        Assert.Contains("time scale 0", paused);
        Assert.Contains("PauseTitle: Paused", paused);
        Assert.Contains("selected: ResumeButton", paused);
        Near(p, Teddy.transform.position, 0f);
        string controls = Play("click ControlsButton");
        Assert.Contains("ControlsText: Move: WASD", controls);
        Assert.Contains("selected: ControlsBackButton", controls);
        // Back from the controls panel returns the selection to ControlsButton.
        string back = Play("run 1 Back");
        Assert.DoesNotContain("ControlsText", back);
        Assert.Contains("selected: ControlsButton", back);
        string resumed = Play("run 1 Pause");
        // Pause again resumes at time scale 1, and forward input moves Teddy more than 0.5 m
        // north.
        Assert.StartsWith("scene 1  time scale 1", resumed);
        Assert.DoesNotContain("Paused", resumed);
        Play("run 10 Vertical=1");
        Assert.True(Teddy.transform.position.z > p.z + 0.5f, "input back on");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Props()
    {
        Host.Start(1);
        Talk();
        // Fire1 shoots venom that has melted the target 40 frames later. Holding r and mouse_1
        // gives a drag of 4 and shows the laser.
        Play("run 1 Fire1", "run 40", "run 3 r mouse_1");
        Assert.True(GameObject.Find("VenomTarget") == null && GameObject.Find("MeltedTarget") != null, "the venom melts the target");
        Rigidbody body = Teddy.GetComponent<Rigidbody>();
        LineRenderer laser = GameObject.Find("Laser").GetComponent<LineRenderer>();
        Assert.True(body.drag == 4f && laser.enabled, "r glides on drag; the right button aims and shows the laser");
        // One frame without those keys puts the drag back to 0 and turns the laser off.
        Play("run 1");
        Assert.True(body.drag == 0f && !laser.enabled);
        Rigidbody box = GameObject.Find("PushBox").GetComponent<Rigidbody>();
        // 60 frames north-west reach the box and show the push prompt. A frame with z sets the box
        // moving faster than 1 m/s.
        Assert.Contains("PushPrompt: Hold the X Button to push", Play("run 60 Horizontal=-1 Vertical=1", "run 1 Horizontal=-1 Vertical=1 z"));
        Assert.True(box.velocity.magnitude > 1f, "z pushes the box");
        // 30 more frames with Interact held push the box past 4.5 m north.
        Play("run 30 Horizontal=-1 Vertical=1 Interact");
        Assert.True(box.transform.position.z > Spot(0, 4.5f).z, "pushed north-west with Interact held");
        Teddy.transform.position = Spot(0, 0);
        // From the start, 60 frames south-east knock the chair, which is then light (mass 1) and
        // moving north.
        Play("run 60 Horizontal=1 Vertical=-1");
        Rigidbody chair = GameObject.Find("Chair").GetComponent<Rigidbody>();
        Assert.True(chair.mass == 1f && chair.velocity.z > 0f, "the chair tips");
        Teddy.transform.position = Spot(0, 0);
        // Picking up the vase with e shows the drop prompt. Dropping it during a jump breaks it:
        // the vase is replaced by a broken clone, the chair is back at mass 50, and the break clip
        // plays.
        Assert.Contains("PickupPrompt: Press E to Drop", Play("run 55 Horizontal=-1 Vertical=-1", "run 1 e", "run 1 e", "run 30", "run 1 e"));
        Play("run 25 Jump", "run 1 e", "run 40");
        Assert.True(chair.mass == 50f && GameObject.Find("Vase") == null && GameObject.Find("VaseBroken(Clone)") != null, "dropped from a jump the vase breaks");
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip != null && s.clip.name == "vase_break");
        Teddy.transform.position = Spot(0, 0);
        // 115 frames west from the start show the controls prompt and leave the creepy doll's
        // StateController completed.
        Assert.Contains("ControlsPromptText: Move: WASD", Play("run 115 Horizontal=-1"));
        Assert.True(GameObject.Find("CreepyDoll").GetComponent<StateController>().Completed);
        Assert.Empty(EngineHost.Errors);
    }
}
