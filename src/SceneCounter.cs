/*
 * Static global state shared across scripts: the scene counter, dialogue line counters, the
 * camera-panning flag, fixed camera and player poses, and story and tutorial flags. Being static,
 * the values are shared by every reader, persist across scene loads, and are not serialized by
 * Unity despite the attribute.
 */
using UnityEngine;

[System.Serializable]
public class SceneCounter
{
    /// <summary>
    /// InputController gives special handling to the values 5 and 6.
    /// </summary>
    public static int sceneCounter = 1;
    public static int textLineCounter = 0;
    public static int lineChange = 0;
    /// <summary>
    /// While true, InputController ignores jumps, cancels buffered jumps, and skips movement and
    /// camera updates.
    /// </summary>
    public static bool cameraPanningRightNow = false;
    public static Vector3 dialoguePosition = new Vector3(-42.19f, 30.22f, -37.34f);
    public static Quaternion dialogueRotation = new Quaternion(0.0910279f, 0.8761988f, -0.3095727f, 0.3579867f);
    public static Vector3 endDialoguePosition = new Vector3(-34.83f, 26.84f, -40.55f);
    public static Quaternion endDialogueRotation = new Quaternion(0f, 0.9987349f, 0f, 0.05028563f);
    public static Vector3 playerPosition = new Vector3(-33.7f, 23.307f, -43.59f);
    public static bool endingGame = false;
    public static bool doorOpen = false;
    public static bool tutorialStillGoing = true;
    /// <summary>
    /// Together with endingGame, chooses where InputController puts the camera when the scene
    /// counter is 6.
    /// </summary>
    public static bool snakeSpitting = false;
    public static bool snakeDoneSpitting = false;
    public static Vector3 snakeHeadCamPos = new Vector3(-33.675f, 26.232f, -45.825f);
    public static Quaternion snakeHeadCamRot = Quaternion.Euler(new Vector3(64.665f, 0.411f, 0));
    public static bool beenPartiallyDetectedYet = false;
    /// <summary>
    /// While true, InputController freezes the player and faces them toward the snake.
    /// </summary>
    public static bool inSnakeMouth = false;
    public static bool startedStealthTutorial = false;
    public static bool doingStealthTutorial = false;
    public static string currentItem = string.Empty;
    public static int currentItemIdx = 0;
    public static bool needToGetKey = false;

    public static bool closeDialogKey = false;
}
