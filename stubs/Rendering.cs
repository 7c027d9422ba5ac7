// Stand-in for Unity's rendering side: Material, the renderers, Light, Camera (with Camera.main),
// Canvas, CanvasGroup, RectTransform and TextAsset. Nothing is drawn; they only keep the values the
// scripts set and read.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];

        // material and sharedMaterial are both the first slot: no per-renderer copy is made, so a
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

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f;
        public float endWidth = 1f;

        Vector3[] m_Positions = new Vector3[2];   // replaced on change, never written into

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            var positions = new Vector3[Mathf.Max(m_Positions.Length, index + 1)];
            m_Positions.CopyTo(positions, 0);
            positions[index] = position;
            m_Positions = positions;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            m_Positions = (Vector3[])positions.Clone();
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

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
        public bool blocksRaycasts = true;
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 anchoredPosition;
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
