/*
 * Combines detection from every DetectPlayer in the scene into player feedback. Each frame it
 * finds all agents, updates the detected flags, and takes the highest PercentDetected among agents
 * that are not Roombas. That maximum is doubled and smoothed into maxPercentDetectedForFeedback,
 * which alone drives the heartbeat audio, the stealth bar and the post-processing profile, each
 * switched on by its inspector toggle. With permanentDetection on, the flags and the maximum stop
 * changing once any non-Roomba agent has detected the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class StealthDetectionManager : MonoBehaviour
{
    [Tooltip("Screen effects as player feedback for getting detected")]
    public bool doScreenEffects;

    [Tooltip("Stealth bar as player feedback for getting detected")]
    public bool doStealthBar;

    [Tooltip("Once detected, should the player stay detected, even when out of sight?")]
    public bool permanentDetection;

    [Tooltip("Teddy heartbeat sounds as player feedback for getting detected")]
    public bool doHeartbeatSounds;
    

    public Image stealthBarFill;
    public Canvas stealthBarCanvas;
    public PostProcessingProfile screenEffects;

    [Tooltip("Heartbeat sounds for teddy when getting detected.")]
    public List<AudioSource> heartbeatSounds;

    RoombaReactions roombaReactions;

    /// <summary>
    /// barMaxHeight is the bar fill's height at full detection, in sizeDelta units. barFadeSpeed is
    /// the alpha step per frame.
    /// </summary>
    const float barMaxHeight = 200;
    const float barFadeSpeed = 0.03f;

    private bool detected = false;
    private bool detectedNonRoomba = false;

    /// <summary>
    /// Holds the three post-processing values that are blended, with defaultSettings at detection 0
    /// and horrorSettings at 1.
    /// </summary>
    private class ScreenSettings
    {
        public float colorGradingRed;
        public float chromaticAberration;
        public float vignetteIntensity;
    }

    ScreenSettings defaultSettings;
    ScreenSettings horrorSettings;

    private void Start()
    {
        if (stealthBarFill == null)
        {
            Debug.LogError("StealthBarFill object not set!");
        }
        if (stealthBarCanvas == null)
        {
            Debug.LogError("StealthBarCanvas object not set!");
        }
        if (screenEffects == null)
        {
            Debug.LogError("ScreenEffects object not set!");
        }
        if(doHeartbeatSounds)
        {
            foreach (var audio in heartbeatSounds)
            {
                // Each heartbeat source is moved onto the player's origin, so the sound plays from
                // the player.
                audio.transform.parent = Managers.Instance.PlayerManager.Player.transform;
                audio.transform.localPosition = Vector3.zero;
            }
        }
        roombaReactions = FindObjectOfType<RoombaReactions>();
        maxPercentDetected = 0;
        InitScreenSettings();

        if (!doStealthBar)
        {
            // The canvas is used even when the bar is off, so it still has to be assigned.
            stealthBarCanvas.enabled = false;
        }
    }

    void Update()
    {
        // updateDetected runs before updateMaxPercentDetected, so its check of maxPercentDetected
        // sees the previous frame's value.
        var AIAgents = FindObjectsOfType<DetectPlayer>();
        updateDetected(AIAgents);
        updateMaxPercentDetected(AIAgents);
        updateMaxPercentDetectedForFeedback();

        if (doHeartbeatSounds)
        {
            updateHeartBeatSounds();
        }

        if (doStealthBar)
        {
            updateStealthBar();
        }
        if (doScreenEffects)
        {
            updateScreenEffects();
        }
    }

    private void InitScreenSettings()
    {
        defaultSettings = new ScreenSettings();
        defaultSettings.colorGradingRed = 1.0f;
        defaultSettings.chromaticAberration = 0.0f;
        defaultSettings.vignetteIntensity = 0.3f;

        horrorSettings = new ScreenSettings();
        // Red grading is 1.0 in both settings, so that channel stays the same at any detection
        // level.
        horrorSettings.colorGradingRed = 1.0f;
        horrorSettings.chromaticAberration = 1.5f;
        horrorSettings.vignetteIntensity = 0.52f;
    }

    float maxPercentDetected;
    float maxPercentDetectedForFeedback;

    private void updateMaxPercentDetectedForFeedback()
    {
        // The doubling means an agent at 50% already gives full feedback. The value rises at 2 per
        // second and falls at 0.5 per second, so going from 0 to 1 takes 0.5 s and coming back
        // takes 2 s.
        float target = Mathf.Clamp(maxPercentDetected * 2, 0, 1.0f);

        if(target > maxPercentDetectedForFeedback)
        {
            maxPercentDetectedForFeedback = Mathf.MoveTowards(maxPercentDetectedForFeedback, target, 2.0f * Time.deltaTime);
        }
        else
        {
            maxPercentDetectedForFeedback = Mathf.MoveTowards(maxPercentDetectedForFeedback, target, 0.5f * Time.deltaTime);
        }
        
    }

    private void updateScreenEffects()
    {
        // Each settings value is read, changed and assigned back to the profile below.
        ColorGradingModel.Settings colorGradingSettings = screenEffects.colorGrading.settings;
        ChromaticAberrationModel.Settings chromaticAberrationSettings = screenEffects.chromaticAberration.settings;
        VignetteModel.Settings vignetteSettings = screenEffects.vignette.settings;

        float percent = maxPercentDetectedForFeedback;

        // Example: at percent 0.5, chromatic aberration becomes 0 + 1.5 × 0.5 = 0.75, and vignette
        // becomes 0.3 + 0.22 × 0.5 = 0.41.
        float colorGradingLerp = (horrorSettings.colorGradingRed - defaultSettings.colorGradingRed) * percent;
        float chromaticAberrationLerp = (horrorSettings.chromaticAberration - defaultSettings.chromaticAberration) * percent;
        float vignetteLerp = (horrorSettings.vignetteIntensity - defaultSettings.vignetteIntensity) * percent;

        colorGradingSettings.channelMixer.red.x = defaultSettings.colorGradingRed + colorGradingLerp;
        chromaticAberrationSettings.intensity = defaultSettings.chromaticAberration + chromaticAberrationLerp;
        vignetteSettings.intensity = defaultSettings.vignetteIntensity + vignetteLerp;

        screenEffects.colorGrading.settings = colorGradingSettings;
        screenEffects.chromaticAberration.settings = chromaticAberrationSettings;
        screenEffects.vignette.settings = vignetteSettings;
    }

    private void updateStealthBar()
    {
        float percent = maxPercentDetectedForFeedback;

        updateStealthBarSize(percent);
        updateStealthBarColor(percent);
        updateStealthBarFade(percent);
    }

    private void updateStealthBarSize(float percent)
    {
        stealthBarFill.rectTransform.sizeDelta =
            Vector2.MoveTowards(stealthBarFill.rectTransform.sizeDelta, new Vector2(10, barMaxHeight * percent), 5f);
    }

    private void updateStealthBarFade(float percent)
    {
        if (percent > 0)
        {
            stealthBarCanvas.GetComponent<CanvasGroup>().alpha = Mathf.MoveTowards(stealthBarCanvas.GetComponent<CanvasGroup>().alpha, 1.0f, barFadeSpeed);
        }
        else
        {
            stealthBarCanvas.GetComponent<CanvasGroup>().alpha = Mathf.MoveTowards(stealthBarCanvas.GetComponent<CanvasGroup>().alpha, 0.0f, barFadeSpeed);
        }
    }

    private void updateStealthBarColor(float percent)
    {
        Color color;
        // 0 is green, 0.5 yellow and 1 red. Example: 0.75 gives (1 − 0.75) × 2 = 0.5, halfway
        // between red and yellow.
        if (percent < 0.5)
        {
            color = Color.Lerp(Color.green, Color.yellow, percent * 2);
        }
        else
        {
            color = Color.Lerp(Color.red, Color.yellow, (1-percent) * 2);
        }
        stealthBarFill.color = color;
    }

    private void updateMaxPercentDetected(DetectPlayer[] AIAgents)
    {
        // With permanentDetection, maxPercentDetected stays at its last value once a non-Roomba
        // agent has detected the player.
        if (permanentDetection && detectedNonRoomba)
            return;

        float maxPercent = 0;
        foreach (DetectPlayer AI in AIAgents)
        {
            // Roomba agents are skipped, so they never raise the bar, the effects or the
            // heartbeat. Every DetectPlayer object needs an Agent component, or this line throws.
            if (AI.gameObject.GetComponent<Agent>().AgentType.Equals(Agent.Type.Roomba))
                continue;
           
            if (AI.PercentDetected > maxPercent)
            {
                maxPercent = AI.PercentDetected;
            }
        }
        maxPercentDetected = maxPercent;
    }

    private void updateHeartBeatSounds()
    {
        float percent = maxPercentDetectedForFeedback;

        AudioSource audio;
        // heartbeatSounds needs at least two entries: index 1 plays above 0.99, and index 0 plays
        // for any level above 0.
        if(percent > 0.99f)
        {
            audio = heartbeatSounds[1];
        } else if(percent > 0)
        {
            audio = heartbeatSounds[0];
        } else
        {
            return;
        }

        bool canPlay = true;
        for (int i = 0; i < heartbeatSounds.Count; i++)
        {
            AudioSource heartbeat = heartbeatSounds[i];
            if(heartbeat.isPlaying)
            {
                canPlay = false;
                break;
            }
        }
        // A sound starts only when no heartbeat is playing, so clips never overlap, and a change
        // of clip waits for the current one to finish.
        if (canPlay)
            audio.Play();
    }

    private void updateDetected(DetectPlayer[] AIAgents)
    {
        // Returning early keeps detectedNonRoomba true for the rest of the scene.
        if (permanentDetection && detectedNonRoomba)
            return;

        detected = false;
        detectedNonRoomba = false;
        
        foreach (DetectPlayer AI in AIAgents)
        {
            Agent.Type detectorType = AI.gameObject.GetComponent<Agent>().AgentType;
            if(!detectorType.Equals(Agent.Type.Roomba) && AI.Detected())
            {
                detectedNonRoomba = true;
                break;
            }
        }

        // Approximately is used for the float comparison. Because maxPercentDetected skips
        // Roombas, detected is set only by other agents.
        if(Mathf.Approximately(maxPercentDetected, 1.0f))
        {
            detected = true;
        }
    }

    public bool DetectedNonRoomba
    {
        get { return (detectedNonRoomba); }
    }

    public bool FirstTimePartiallyDetected
    {
        get
        {
            // True once the feedback level reaches 0.3 while SceneCounter.beenPartiallyDetectedYet
            // is still false. This class never sets that flag.
            return (maxPercentDetectedForFeedback >= 0.3f && !SceneCounter.beenPartiallyDetectedYet);
        }
    }
}
