// Stand-in for Unity's text layout and immediate GUI (Unity engine): TextGenerator, UIVertex,
// UILineInfo and GUI. Nothing is drawn: a generator lays text out as fixed-size cells, four
// vertices per character, one line per "\n", so code that measures text gets consistent numbers.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
    }

    public class TextGenerator
    {
        internal const int CharWidth = 10;
        internal const int LineHeight = 20;

        readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();

        public TextGenerator() { Layout(""); }

        public IList<UILineInfo> lines { get { return m_Lines.AsReadOnly(); } }
        public UIVertex[] GetVerticesArray() { return m_Vertices.ToArray(); }

        // Lays text out from the top-left corner: x to the right, y downwards as negative values.
        // (The UI Text stand-in calls this when its text is set.)
        internal void Layout(string text)
        {
            m_Vertices.Clear();
            m_Lines.Clear();
            m_Lines.Add(new UILineInfo { startCharIdx = 0, height = LineHeight, topY = 0f });
            float x = 0f, y = 0f;
            for (var i = 0; i < (text ?? "").Length; i++)
            {
                foreach (var corner in new[] { new Vector2(0f, 0f), new Vector2(CharWidth, 0f), new Vector2(CharWidth, -LineHeight), new Vector2(0f, -LineHeight) })
                    m_Vertices.Add(new UIVertex { position = new Vector3(x + corner.x, y + corner.y, 0f), color = new Color32(255, 255, 255, 255) });
                if (text[i] == '\n')
                {
                    x = 0f;
                    y -= LineHeight;
                    m_Lines.Add(new UILineInfo { startCharIdx = i + 1, height = LineHeight, topY = y });
                }
                else
                    x += CharWidth;
            }
        }
    }

    public class GUI
    {
        // Immediate-mode drawing: nothing is drawn.
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
