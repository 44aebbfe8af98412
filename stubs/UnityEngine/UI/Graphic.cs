// Stand-in for the graphics of UnityEngine.UI (Unity UI): Graphic, Image, RawImage, Text, Shadow and
// Outline. Nothing is drawn: a graphic marked dirty is rebuilt (OnPopulateMesh) in the next frame, as
// the canvas does before rendering, and a Text reports what it shows to the player loop, which prints
// the texts on screen that changed.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4
    }

    // The mesh a graphic fills; the stand-in keeps no vertices.
    public class VertexHelper : IDisposable
    {
        public void Clear()
        {
        }

        public void Dispose()
        {
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        private bool m_RebuildQueued;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetVerticesDirty();
        }

        public virtual void SetVerticesDirty()
        {
            if (m_RebuildQueued || !IsActive())
                return;
            m_RebuildQueued = true;
            PlayerLoop.After(0f, () =>
            {
                m_RebuildQueued = false;
                if (this != null && IsActive())
                    Rebuild(CanvasUpdate.PreRender);
            });
        }

        /// <summary>
        /// Unity marks the graphic for a material rebuild here; this stub does nothing, so only
        /// vertex changes lead to a rebuild.
        /// </summary>
        public virtual void SetMaterialDirty()
        {
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            // Unity's Graphic rebuilds here only the parts marked dirty; this stub updates the
            // geometry on every PreRender call.
            if (update == CanvasUpdate.PreRender)
                UpdateGeometry();
        }

        protected virtual void UpdateGeometry()
        {
            using (var vh = new VertexHelper())
                OnPopulateMesh(vh);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        private Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        // The sprite shown in place of sprite while set.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set
            {
                m_OverrideSprite = value;
                SetVerticesDirty();
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                m_FillAmount = Mathf.Clamp01(value);
                SetVerticesDirty();
            }
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                m_Texture = value;
                SetVerticesDirty();
            }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] protected string m_Text = "";
        private TextGenerator m_Generator;

        /// <summary>
        /// Unity's Text marks itself dirty when the font or font size changes; these setters only
        /// store the value, so no rebuild follows.
        /// </summary>
        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value)
                    return;
                m_Text = value;
                PlayerLoop.ReportText(this, m_Text);
                SetVerticesDirty();
            }
        }

        public TextGenerator cachedTextGenerator
        {
            get { return m_Generator ?? (m_Generator = new TextGenerator()); }
        }

        // A text given by the scene or a prefab shows when its object does.
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!string.IsNullOrEmpty(m_Text))
                PlayerLoop.ReportText(this, m_Text);
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            cachedTextGenerator.Layout(m_Text);
            toFill.Clear();
        }
    }

    /// <summary>
    /// Unity's Shadow adds offset copies of the graphic's vertices in its effect colour; this one
    /// only holds the settings and changes nothing drawn.
    /// </summary>
    public class Shadow : UIBehaviour
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set { m_EffectDistance = value; }
        }
    }

    public class Outline : Shadow
    {
    }
}
