// Stand-in for the outside packages the scripts use: Unity's post-processing stack
// (UnityEngine.PostProcessing: the profile with its models and settings), Standard Assets'
// cross-platform input (read from the same Input), a camera-path asset (CPC_CameraPath: moves the
// main camera through its child waypoints), a debug-drawing asset (DebugExtension: draws nothing),
// and the namespaces the scripts only import (one marker type each so that `using` compiles).
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    public class PostProcessingModel
    {
        public bool enabled;
    }

    public class ColorGradingModel : PostProcessingModel
    {
        public struct ChannelMixerSettings
        {
            public Vector3 red;
        }

        public struct Settings
        {
            public ChannelMixerSettings channelMixer;
        }

        public Settings settings { get; set; } = new Settings
        {
            channelMixer = new ChannelMixerSettings
            {
                red = new Vector3(1f, 0f, 0f)
            }
        };
    }

    public class ChromaticAberrationModel : PostProcessingModel
    {
        public struct Settings
        {
            public float intensity;
        }

        public Settings settings { get; set; }
    }

    public class VignetteModel : PostProcessingModel
    {
        public struct Settings
        {
            public float intensity;
        }

        public Settings settings { get; set; }
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public PostProcessingModel antialiasing = new PostProcessingModel();
        public PostProcessingModel ambientOcclusion = new PostProcessingModel();
        public PostProcessingModel screenSpaceReflection = new PostProcessingModel();
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
        public VignetteModel vignette = new VignetteModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButton(string name) { return Input.GetButton(name); }
        public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
        public static float GetAxis(string name) { return Input.GetAxis(name); }
        public static float GetAxisRaw(string name) { return Input.GetAxisRaw(name); }
    }
}

// A camera path: its child transforms, in order, are the waypoints. PlayPath(time) puts the main
// camera on the first and moves it through the others to the last in time scaled seconds, position
// and rotation interpolated, the same time for each leg.
public class CPC_CameraPath : MonoBehaviour
{
    Transform m_Camera;
    float m_Duration;
    float m_Elapsed;
    bool m_Playing;

    public void PlayPath(float time)
    {
        m_Playing = false;
        var camera = Camera.main;
        if (camera == null || transform.childCount == 0)
            return;
        m_Camera = camera.transform;
        m_Duration = time;
        m_Elapsed = 0f;
        m_Playing = transform.childCount >= 2 && time > 0f;
        Place(m_Playing ? 0f : 1f);
    }

    public void StopPath()
    {
        m_Playing = false;
    }

    public bool IsPlaying()
    {
        return m_Playing;
    }

    void Update()
    {
        if (!m_Playing)
            return;
        if (m_Camera == null || transform.childCount == 0)
        {
            m_Playing = false;
            return;
        }
        m_Elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(m_Elapsed / m_Duration);
        Place(t);
        if (t >= 1f)
            m_Playing = false;
    }

    // t from 0 (first waypoint) to 1 (last waypoint).
    void Place(float t)
    {
        int legs = transform.childCount - 1;
        if (legs == 0)
        {
            var only = transform.GetChild(0);
            m_Camera.SetPositionAndRotation(only.position, only.rotation);
            return;
        }
        float along = t * legs;
        int leg = Mathf.Min((int)along, legs - 1);
        float f = along - leg;
        var a = transform.GetChild(leg);
        var b = transform.GetChild(leg + 1);
        m_Camera.SetPositionAndRotation(Vector3.Lerp(a.position, b.position, f), Quaternion.Slerp(a.rotation, b.rotation, f));
    }
}

public static class DebugExtension
{
    public static void DebugCapsule(Vector3 start, Vector3 end, Color color, float radius, float duration, bool depthTest)
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    internal class ImportedOnly { }
}

namespace DG.Tweening
{
    internal class ImportedOnly { }
}

namespace UnityToolbag
{
    internal class ImportedOnly { }
}

namespace NarrativeSystem
{
    internal class ImportedOnly { }
}

namespace UnityEngine.AI
{
    internal class ImportedOnly { }
}
