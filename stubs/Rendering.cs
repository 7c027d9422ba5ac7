// Stand-in for Unity's rendering side: Material, the renderers, Light, Camera (with Camera.main),
// Canvas, CanvasGroup, RectTransform and TextAsset. Nothing is drawn; they only keep the values the
// scripts set and read.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];

        // material is the first slot: no per-renderer copy is made, so a
        // renderer's material compares equal to the one assigned. The arrays are replaced, never
        // written into, so an Instantiate clone (which shares them at first) keeps its own.
        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set
            {
                var list = new Material[Mathf.Max(materials.Length, 1)];
                materials.CopyTo(list, 0);
                list[0] = value;
                materials = list;
            }
        }

        // The material as assigned; with no copies made, the same as material.
        public Material sharedMaterial { get { return material; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    // Keeps its points, which the host shows (the array replaced, never written into, as above); the
    // width is not kept.
    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            var list = (Vector3[])m_Positions.Clone();
            list[index] = position;
            m_Positions = list;
        }

        public void SetPositions(Vector3[] positions)
        {
            m_Positions = (Vector3[])positions.Clone();
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        public void SetWidth(float start, float end)
        {
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var camera in EngineHost.All<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }
}
