// Stand-in for UnityEngine.UI's graphics: Graphic (color, material, raycastTarget, rectTransform),
// Image (sprite, fillAmount, SetNativeSize) and Text (text, color, fontSize, alignment and an
// estimated preferredHeight). Nothing is drawn.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        static Material s_DefaultMaterial;
        Material m_Material;

        public virtual Color color { get; set; } = Color.white;

        /// <summary>A graphic whose raycastTarget is false cannot be clicked (Engine.IsClickable).</summary>
        public bool raycastTarget { get; set; } = true;

        public virtual Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (s_DefaultMaterial == null) s_DefaultMaterial = new Material { name = "Default UI Material" };
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); } }

        /// <summary>Sizes the rect to the sprite (blank sprites are 100x100).</summary>
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Text : Graphic
    {
        string m_Text = "";

        public Text() { color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f); }

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        /// <summary>An estimate: lines (breaks and wrapping at the rect's width) times 1.2 font sizes.</summary>
        public float preferredHeight
        {
            get
            {
                float width = rectTransform == null ? 100f : rectTransform.sizeDelta.x;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    float w = 0;
                    foreach (char ch in line) w += ch > 0x2E80 ? fontSize : fontSize * 0.55f;
                    lines += Math.Max(1, (int)Math.Ceiling(w / Math.Max(1f, width)));
                }
                return lines * fontSize * 1.2f;
            }
        }
    }
}
