/*
 * Holds scene references to the game's manager components and exposes them through the static
 * Instance.
 */
using UnityEngine;

public class Managers : MonoBehaviour
{
    static public Managers Instance;

    public ManageAI AIManager;
    public PlayerManager PlayerManager;
    public StealthDetectionManager StealthDetectionManager;
    public CameraPathManager CameraPathManager;
    public ClimbingManager ClimbingManager;
    public GameOverScript GameManager;
    public PauseGameScript PauseGame;
    public HideDialogueScript HideDialogue;
    public ControlsScript Controls;
    public CollectionsManagerScript CollectionsManager;
    public SettingsManager SettingsManager;

    void Awake(){
        // Set in Awake, so scripts that read Instance in Start already find it; if several exist,
        // the last one to wake wins.
        Instance = this;
    }
}
