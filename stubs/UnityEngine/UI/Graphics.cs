// Stand-in for the engine's UI graphics (Graphic, Text, Image), Canvas, CanvasGroup and RectTransformUtility.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        static Material s_DefaultMaterial;
        Material m_Material;

        public Color color { get; set; } = Color.white;

        // Without a material of its own a graphic uses the one default material all graphics share.
        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (s_DefaultMaterial == null)
                {
                    s_DefaultMaterial = new Material("Default UI Material");
                }
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        // Plain mapping: screen pixels and canvas units are the same, so the local point is the
        // screen point measured from the rectangle's position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 origin = rect.position;
            localPoint = new Vector2(screenPoint.x - origin.x, screenPoint.y - origin.y);
            return true;
        }
    }
}
