/*
 * Drives the mission and tutorial flow for the parent character. It reads dialogue lines from a
 * text asset, shows them through the scroller while advancing SceneCounter.textLineCounter, and
 * flags a scene change when the player rolls into its trigger. Start either opens the first
 * dialogue or, in later scenes, runs the spit-out sequence. Update handles interact presses to
 * open, page and close dialogue, starts the eat-and-load coroutine once a change is flagged and
 * the box is closed, and writes per-scene control prompts. Progress is kept in static SceneCounter
 * fields, so it carries across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class MissionManager : MonoBehaviour
{
    /// <summary>
    /// Remembers whether Update showed the prompt last frame, so the fallback branch hides the
    /// prompt once after a prompted state ends rather than every frame.
    /// </summary>
    private bool commandPromptSetActiveLastFrame = false;
    private SpriteTranslator spriteTranslator;

    public GameObject commandPrompt;
    public TextAsset textFile;
    private string[] textLines;

    //DialogueBox Elements
    public GameObject dialogueBox;
    public GameObject dialogueBoxText;
    public GameObject dialogueBoxName;
    public ScrollingTextScript scroller;
    public GameObject objectiveText;
    private GameObject creditCanvas;

    /// <summary>
    /// Seconds, on real time, that each stealth tutorial stage stays on screen; the second stage
    /// adds one more second.
    /// </summary>
    private const int tutorialStagesTimeToPrintSeconds = 2;

    string currentDialogue;

    private enum DialogueBoxState { Active, Unactive };
    private enum playerProximity { inside, outside };

    DialogueBoxState dialogueBoxState;

    /// <summary>
    /// Indexed by sceneCounter - 1, so scene 1 asks for the first entry; Update turns the entry
    /// into the objective text.
    /// </summary>
    private string[] itemsToFetch = new string[] { "BLUE_CUBE", "OCTOPUS", "airplane", "etchAsketch", "sadfasdfdfdsf", "sdfasdfsdfsdf" };

    string currentItem;

    /// <summary>
    /// Set when the player rolls into the trigger; Update starts EatAndChangeScenes once the
    /// dialogue box is closed.
    /// </summary>
    bool changeSceneFlag;
    [HideInInspector]
    public bool eatandchangesceneflag;
    bool eatFlag;
    bool closeDialogueFlag;
    bool collectedItemFlag;

    GameObject player;
    playerProximity playerProx;
    bool missionsEnabled;
    CPC_CameraPath blueCube;
    Animator snakeAnimator;

    /// <summary>
    /// The game counts as finished when the counter points at the last entry of the split text,
    /// e.g. index 19 of 20 lines.
    /// </summary>
    private bool gameFinished()
    {
        return SceneCounter.textLineCounter == textLines.Length - 1;
    }

    private void Init()
    {
        missionsEnabled = Managers.Instance.PlayerManager.missionsEnabled;
        snakeAnimator = GetComponentInParent<Animator>();
        // Only scene 6 looks up the credits canvas, hiding it until snakePanAndCredits shows it.
        if (SceneCounter.sceneCounter == 6)
        {
            creditCanvas = GameObject.Find("CreditCanvas");
            if (creditCanvas != null)
            {
                creditCanvas.SetActive(false);
            }
        }

        spriteTranslator = new SpriteTranslator();

        if (textFile != null)
        {
            textLines = textFile.text.Split('\n');
        }
        blueCube = FindObjectOfType<CPC_CameraPath>();

        // The counter is static, so the first line shown continues from wherever earlier scenes
        // left it.
        currentDialogue = textLines[SceneCounter.textLineCounter];
        dialogueBoxState = DialogueBoxState.Unactive;
        dialogueBox.SetActive(false);
        // With missions off, the box stays hidden and the flags below are not reset.
        if (!missionsEnabled)
            return;
        if (SceneCounter.sceneCounter == 6)
            dialogueBoxName.GetComponent<TextMeshProUGUI>().text = "Teddy Plush";
        else
            dialogueBoxName.GetComponent<TextMeshProUGUI>().text = "King Snake";
        Debug.Log(dialogueBoxName.GetComponent<TextMeshProUGUI>().text);
        dialogueBoxName.SetActive(false);
        changeSceneFlag = false;
        eatFlag = false;
        closeDialogueFlag = false;
        playerProx = playerProximity.outside;
        collectedItemFlag = false;
        // In every scene after the first, the counter moves one line past where the previous scene
        // left it before any dialogue runs.
        if (SceneCounter.sceneCounter != 1)
            SceneCounter.textLineCounter++;
    }

    /// <summary>
    /// Like dialogue, but it neither checks the scroller nor fires NewDialogue; Start and
    /// WaitForSpit use it for a scene's first speech.
    /// </summary>
    public void dialogueOnStart()
    {
        commandPrompt.SetActive(false);

        transform.parent.gameObject.GetComponent<Animator>().SetBool("Talking", true);

        // Dialogue is held back while the camera pans or the ending runs.
        if (!SceneCounter.cameraPanningRightNow && !SceneCounter.endingGame)
        {
            Debug.LogWarning("Scene counter: " + SceneCounter.sceneCounter);
            dialogueBox.SetActive(true);
            dialogueBoxText.SetActive(true);
            dialogueBoxName.SetActive(true);
            dialogueBoxState = DialogueBoxState.Active;
            updateText();
        }
    }

    //naive function for putting the next couple lines into the dialougeBox
    public void dialogue()
    {
        commandPrompt.SetActive(false);
        transform.parent.gameObject.GetComponent<Animator>().SetBool("Talking", true);
        transform.parent.gameObject.GetComponent<Animator>().SetTrigger("NewDialogue");

        // A press while text is still scrolling only plays the talking animation; the box and the
        // line counter are left alone.
        if (!scroller.isScrolling && !SceneCounter.cameraPanningRightNow && !SceneCounter.endingGame)
        {
            Debug.LogWarning("Scene counter: " + SceneCounter.sceneCounter);
            dialogueBox.SetActive(true);
            dialogueBoxText.SetActive(true);
            dialogueBoxName.SetActive(true);
            dialogueBoxState = DialogueBoxState.Active;
            updateText();
        }
    }

    /// <summary>
    /// Reads the line at the counter. A line containing '%' ends a block: closeDialogueFlag is set
    /// and the counter stays on that line until something else moves it, such as the key pickup,
    /// the roll into the trigger or the next scene's Init. Any other line moves the counter on, so
    /// the next call shows the following line.
    /// </summary>
    private void updateText()
    {
        Debug.Log("LINE COUNTER: " + SceneCounter.textLineCounter);
        Debug.Log("LINE CHANGE: " + SceneCounter.lineChange);
        Debug.Log("CURRENT DIALOG " + currentDialogue);

        if (currentDialogue.Contains("CHANGE") && !SceneCounter.lineChange.Equals(SceneCounter.textLineCounter))
        {
            currentDialogue = textLines[SceneCounter.textLineCounter];
        }
        else
        {
            currentDialogue = textLines[SceneCounter.textLineCounter];
        }

        if (currentDialogue.Contains("%"))
        {
            closeDialogueFlag = true;
        }
        else
        {
            SceneCounter.textLineCounter++;
        }

        //clean dialogue
        string dialogue = cleanDialogue(currentDialogue);

        // The scroller writes the cleaned text into the box, and its isScrolling flag is what
        // holds back further presses.
        scroller.beginScroll(dialogue, dialogueBoxText);
    }

    /// <summary>
    /// Removes every "CHANGE" marker and drops everything from the first '%' on, e.g. "Hi
    /// there%rest" becomes "Hi there".
    /// </summary>
    private string cleanDialogue(string dialogue)
    {
        string tmp = dialogue.Replace("CHANGE", string.Empty);

        if (tmp.Contains('%'))
        {
            tmp = tmp.Split('%')[0];
        }

        return tmp;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!missionsEnabled)
            return;

        // Once the last line is reached, the trigger no longer reacts.
        if (gameFinished()) return;

        if (player == null)
        {
            player = Managers.Instance.PlayerManager.Player;
        }

        if (player.Equals(other.gameObject))
        {
            playerProx = playerProximity.inside;
        }

        // currentItem is first set by Update, so an entry before that only records proximity.
        if (currentItem == null)
        {
            Debug.Log("Current item is null");
            return;
        }

        Debug.Log("MISSION SYSTEM:" + other.name + currentItem + currentItem.Equals(other.name));
        player = Managers.Instance.PlayerManager.Player;
        CharacterController pCC = player.GetComponent<CharacterController>();
        Debug.Log("MISSION SYSTEM:" + player.Equals(other.gameObject) + " " + pCC.m_rolling);
        // Handing in happens when the player enters while rolling: the counter moves one line on,
        // the player is stopped and placed at the stored position, the scene change is flagged,
        // and the next line is shown.
        if (player.Equals(other.gameObject) && pCC.m_rolling)
        {
            Debug.Log("Items are the same!");

            SceneCounter.textLineCounter++;
            SceneCounter.inSnakeMouth = true;
            changeSceneFlag = true;
            player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            player.transform.position = SceneCounter.playerPosition;
            dialogue();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!missionsEnabled)
            return;

        if (gameFinished()) return;

        if (player.Equals(other.gameObject))
        {
            playerProx = playerProximity.outside;
        }
    }

    /// <summary>
    /// Clearing changeSceneFlag before the first yield stops Update from starting this coroutine
    /// again on later frames. The player is hidden 1.2 s after the Eat trigger and the next scene
    /// loads 4 s after that, with lineChange recording the counter at the moment of the change.
    /// </summary>
    IEnumerator EatAndChangeScenes()
    {
        SceneCounter.inSnakeMouth = true;
        snakeAnimator.SetTrigger("Eat");

        //to make sure you wont be able to eat snay fisto for ever
        changeSceneFlag = false;

        yield return new WaitForSeconds(1.2f);
        player.SetActive(false);
        yield return new WaitForSeconds(4f);
        Debug.Log("SCENECOUNTER: " + SceneCounter.sceneCounter);
        SceneCounter.sceneCounter++;
        Debug.Log("SCENECOUNTER2: " + SceneCounter.sceneCounter);

        SceneCounter.lineChange = SceneCounter.textLineCounter;

        //close doors back up
        SceneCounter.doorOpen = false;
        // The build index is the new sceneCounter, so leaving scene 2 loads build index 3.
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneCounter.sceneCounter);
        Debug.Log("CHANGED SCENES");
    }

    /// <summary>
    /// Waits frame by frame until Managers.Instance and its player exist, because it starts from
    /// Start, where they may not be ready yet. The player comes back 4.2 s after Shake begins (1 s,
    /// then Spit, then 3.2 s), and one second later inSnakeMouth clears and the opening dialogue
    /// starts.
    /// </summary>
    IEnumerator WaitForSpit()
    {
        // While inSnakeMouth is true, Update shows no command prompts.
        SceneCounter.inSnakeMouth = true;

        while (Managers.Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        player = Managers.Instance.PlayerManager.Player;
        while (player == null)
        {
            player = Managers.Instance.PlayerManager.Player;
            yield return new WaitForEndOfFrame();
        }

        snakeAnimator = GetComponentInParent<Animator>();
        player.SetActive(false);
        snakeAnimator.SetTrigger("Shake");
        yield return new WaitForSeconds(1f);
        if (SceneCounter.sceneCounter == 6)
            SceneCounter.snakeSpitting = true;
        snakeAnimator.SetTrigger("Spit");
        yield return new WaitForSeconds(3.2f);
        player.SetActive(true);
        yield return new WaitForSeconds(1f);
        SceneCounter.inSnakeMouth = false;
        dialogueOnStart();
    }

    // Use this for initialization
    void Start()
    {
        Init();

        player = Managers.Instance.PlayerManager.Player;

        if (!missionsEnabled)
        {
            player.SetActive(true);
            return;
        }
        // Scene 0 or 1 starts with the player visible and the opening dialogue; later scenes start
        // with the player hidden at the stored position until spat out.
        if (SceneCounter.sceneCounter <= 1)
        {
            player.SetActive(true);
            dialogueOnStart();
        }
        else
        {
            player.transform.position = SceneCounter.playerPosition;
            player.SetActive(false);
            StartCoroutine(WaitForSpit());
        }

    }

    /// <summary>
    /// Shows the credits 10 seconds after the ending begins; creditCanvas is looked up only in
    /// scene 6.
    /// </summary>
    IEnumerator snakePanAndCredits()
    {
        yield return new WaitForSeconds(10);
        creditCanvas.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

        if (!missionsEnabled) return;

        // The ending starts once, guarded by the static endingGame flag; every later frame returns
        // here, so input and prompts stop.
        if (gameFinished())
        {
            if (!SceneCounter.endingGame)
            {
                SceneCounter.endingGame = true;
            
                dialogueBox.SetActive(false);
                dialogueBoxText.SetActive(false);
                dialogueBoxState = DialogueBoxState.Unactive;
                closeDialogueFlag = false;

                StartCoroutine(snakePanAndCredits());
            }
            
            return;
        }

        // Waiting for the box to close lets the hand-in line be read before the eat sequence
        // starts.
        if (changeSceneFlag && dialogueBoxState == DialogueBoxState.Unactive)
        {
            StartCoroutine(EatAndChangeScenes());
        }


        if (player == null)
        {
            player = Managers.Instance.PlayerManager.Player;
        }

        // Recomputed each frame: scene 1 maps to index 0, and the item and its index are copied
        // into SceneCounter.
        currentItem = itemsToFetch[SceneCounter.sceneCounter - 1];

        SceneCounter.currentItemIdx = SceneCounter.sceneCounter - 1;
        SceneCounter.currentItem = currentItem;

        // Underscores become spaces and the text is lowercased, so an entry "A_B" reads "Get the a
        // b and bring it back to King Snake."
        objectiveText.GetComponent<TextMeshProUGUI>().text = "Get the " + SceneCounter.currentItem.ToLower().Replace("_", " ") + " and bring it back to King Snake.";

        Debug.Log("DIALOG BOX STATE: " + dialogueBoxState.ToString());
        Debug.Log("PLAYER STATE: " + playerProx.ToString());

        // closeDialogKey, set on the key pickup and cleared when the player leaves the key, lets
        // the next dialogue open away from this trigger.
        if (playerProx.Equals(playerProximity.inside) || SceneCounter.closeDialogKey)
        {
            //if hit interaction button, make the dialogue box appear
            bool isInteractPressed = InputController.controlsManager.GetButtonDown(ControlsManager.ButtonType.Interact);
            // A press with the box closed and no text scrolling opens the next line and clears
            // closeDialogKey so it acts only once.
            if (isInteractPressed && dialogueBoxState.Equals(DialogueBoxState.Unactive))
            {
                //make sure the cube is not currently speaking
                if (!scroller.isScrolling)
                {
                    if (SceneCounter.closeDialogKey)
                    {
                        SceneCounter.closeDialogKey = false;
                    }
                    dialogue();
                }
            }

            //Otherwise, double-tap interact to flip the page
            else if (isInteractPressed && dialogueBoxState.Equals(DialogueBoxState.Active) && !scroller.isScrolling)
            {
                // On a block-ending '%' line, a press closes the box and stops the talking
                // animation. If no scene change or key is pending and no pan is running, the
                // camera pan starts, with cameraPanningRightNow set first so it starts once. Any
                // other line just pages on.
                if (closeDialogueFlag)
                {
                    dialogueBox.SetActive(false);
                    dialogueBoxText.SetActive(false);
                    dialogueBoxState = DialogueBoxState.Unactive;
                    closeDialogueFlag = false;
                    transform.parent.gameObject.GetComponent<Animator>().SetBool("Talking", false);

                    if (!SceneCounter.cameraPanningRightNow && !changeSceneFlag && !SceneCounter.needToGetKey)
                    {
                        SceneCounter.cameraPanningRightNow = true;
                        StartCoroutine(Managers.Instance.CameraPathManager.waitForPathEnd());
                    }
                }
                else
                {
                    dialogue();
                }
            }
        }


        CharacterController pCC = player.GetComponent<CharacterController>();
        // Prompts show only while the player is out of the mouth and no dialogue is open; each
        // scene picks one hint in order: skip during a pan, then eat, then that scene's movement
        // hint.
        if (!SceneCounter.inSnakeMouth && dialogueBoxState == DialogueBoxState.Unactive)
        {
            if (SceneCounter.sceneCounter == 1)
            {
                commandPromptSetActiveLastFrame = true;
                commandPrompt.SetActive(true);

                if (SceneCounter.cameraPanningRightNow)
                {
                    commandPrompt.GetComponent<TextMeshProUGUI>().text = "\n\n\n\n\n\n\n\n" + "Press" + spriteTranslator.Translate("<Jump>") + "   to skip";
                }
                else if (pCC.canEat)
                {
                    commandPrompt.GetComponent<TextMeshProUGUI>().text = "eat  " + spriteTranslator.Translate("<Interact>");
                }
                else if (pCC.m_rolling)
                {
                    commandPrompt.GetComponent<TextMeshProUGUI>().text = "roll        " + spriteTranslator.Translate("<Move>") + "\n" + "bounce  " + spriteTranslator.Translate("<Jump>") + "\n";
                }
                else
                {
                    commandPrompt.GetComponent<TextMeshProUGUI>().text =
                    "move  " + spriteTranslator.Translate("<Move>") + "\n" +
                    "look    " + spriteTranslator.Translate("<Look>") + "\n" + "jump   " + spriteTranslator.Translate("<Jump>") + "\n" + "walk    " + spriteTranslator.Translate("<Dive>") + "\n" + "pause  " + spriteTranslator.Translate("<Pause>");
                }


            }
            else if (SceneCounter.sceneCounter == 2)
            {
                commandPromptSetActiveLastFrame = true;
                commandPrompt.SetActive(true);

                if (SceneCounter.cameraPanningRightNow)
                {
                    commandPrompt.GetComponent<TextMeshProUGUI>().text = "\n\n\n\n\n\n\n\n" + "Press" + spriteTranslator.Translate("<Jump>") + "   to skip";
                }
                else if (pCC.canEat)
                {
                    commandPrompt.GetComponent<TextMeshProUGUI>().text = "eat  " + spriteTranslator.Translate("<Interact>");
                }
                else if (Managers.Instance.StealthDetectionManager.FirstTimePartiallyDetected && !SceneCounter.startedStealthTutorial)
                {
                    SceneCounter.startedStealthTutorial = true;
                    SceneCounter.doingStealthTutorial = true;
                    StartCoroutine(doStealthTutorial());
                }
                else if (!SceneCounter.doingStealthTutorial)
                {
                    commandPromptSetActiveLastFrame = false;
                    commandPrompt.SetActive(false);
                }
            }
            else
            {
                // In scenes 3 and 4, hints show while the door is closed, or after it opens only
                // during a pan or when eating is possible.
                bool showDoorPrompt = SceneCounter.doorOpen == false || (SceneCounter.doorOpen && (SceneCounter.cameraPanningRightNow || pCC.canEat));

                if (showDoorPrompt && SceneCounter.sceneCounter == 3)
                {
                    commandPromptSetActiveLastFrame = true;
                    commandPrompt.SetActive(true);

                    if (SceneCounter.cameraPanningRightNow)
                    {
                        commandPrompt.GetComponent<TextMeshProUGUI>().text = "\n\n\n\n\n\n\n\n" + "Press" + spriteTranslator.Translate("<Jump>") + "   to skip";
                    }
                    else if (pCC.canEat)
                    {
                        commandPrompt.GetComponent<TextMeshProUGUI>().text = "eat  " + spriteTranslator.Translate("<Interact>");
                    }
                    else if (pCC.m_climbingWall)
                    {
                        commandPrompt.GetComponent<TextMeshProUGUI>().text = spriteTranslator.Translate("<Jump>") + "   to jump off";
                    }
                    else
                    {
                        commandPrompt.GetComponent<TextMeshProUGUI>().text = "walk up to wall to climb";
                    }
                }
                else if (showDoorPrompt && SceneCounter.sceneCounter == 4)
                {
                    commandPromptSetActiveLastFrame = true;
                    commandPrompt.SetActive(true);

                    if (SceneCounter.cameraPanningRightNow)
                    {
                        commandPrompt.GetComponent<TextMeshProUGUI>().text = "\n\n\n\n\n\n\n\n" + "Press" + spriteTranslator.Translate("<Jump>") + "   to skip";
                    }
                    else if (pCC.canEat)
                    {
                        commandPrompt.GetComponent<TextMeshProUGUI>().text = "eat  " + spriteTranslator.Translate("<Interact>");
                    }
                    else if (!pCC.m_gliding)
                    {
                        commandPrompt.GetComponent<TextMeshProUGUI>().text = "glide   " + spriteTranslator.Translate("<Jump>");
                    }
                    else if (!pCC.m_diving)
                    {
                        commandPrompt.GetComponent<TextMeshProUGUI>().text = "dive   " + spriteTranslator.Translate("<Dive>");
                    }
                    else
                    {
                        commandPromptSetActiveLastFrame = false;
                        commandPrompt.SetActive(false);
                    }
                }
                else
                {
                    // Other scenes, or a door prompt that should no longer show, hide the prompt
                    // only if it was shown last frame.
                    if (commandPromptSetActiveLastFrame)
                    {
                        commandPrompt.SetActive(false);
                    }

                    commandPromptSetActiveLastFrame = false;
                }
            }
        }
    }

    /// <summary>
    /// Sets the time scale back to zero every 0.01 real seconds while the tutorial runs, using a
    /// realtime wait because scaled waits stall at zero, and restores 1 once the flag clears.
    /// </summary>
    IEnumerator pauseGameWhileInStealthTutorial()
    {
        while (SceneCounter.doingStealthTutorial)
        {
            Time.timeScale = 0;
            yield return new WaitForSecondsRealtime(.01f);
        }
        Time.timeScale = 1;
    }
    /// <summary>
    /// Shows the first line for 2 real seconds and both lines for 3, then clears
    /// doingStealthTutorial, which ends the pause loop and lets Update hide the prompt.
    /// </summary>
    IEnumerator doStealthTutorial()
    {
        StartCoroutine(pauseGameWhileInStealthTutorial());

        commandPrompt.GetComponent<TextMeshProUGUI>().text = "\n\n\n\n" + "Your instincts are telling you someone is nearby";
        yield return new WaitForSecondsRealtime(tutorialStagesTimeToPrintSeconds);

        commandPrompt.GetComponent<TextMeshProUGUI>().text =
            "\n\n\n\n" + "Your instincts are telling you someone is nearby" + "\n\n" +
            "Run and hide before it's too late!";
        yield return new WaitForSecondsRealtime(tutorialStagesTimeToPrintSeconds + 1);

        SceneCounter.doingStealthTutorial = false;
    }
}
