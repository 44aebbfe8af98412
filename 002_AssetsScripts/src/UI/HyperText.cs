/*
 * Rewrites anchor markup of the form <a href=url>label</a> into colored labels and opens the
 * link's URL when a click lands on its label. Text set through the text property, or present in
 * the serialized text at Awake, goes through parseText. parseText fills m_tags with each link's
 * character index, URL and label. After every mesh rebuild, updateRects turns those indices into
 * screen rectangles in the rects dictionary. OnPointerClick reads rects for hit testing, and OnGUI
 * reads it to draw a red box over each link.
 */
namespace Assets.Scripts.UI {
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class HyperText : Text, IPointerClickHandler {
        /// <summary>
        /// One parsed link. index is where its markup started in the text being rewritten. tag is
        /// the full matched markup. An index of -1 with an empty url and text marks markup that
        /// splitTag could not split into exactly two parts.
        /// </summary>
        private class HyperLinkTag {
            public int index;
            public string tag;
            public string url;
            public string text;
        }

        /// <summary>
        /// Set by parseText, so Awake does not parse again text that the setter has already
        /// rewritten.
        /// </summary>
        private bool parsed;
        private Texture2D texture;
        private Dictionary<Rect, HyperLinkTag> rects;
        /// <summary>
        /// Formatted length is label length + 25. updateRects subtracts 4 so that it points at the
        /// last character of the replaced markup.
        /// </summary>
        private static string link_format = "<color=#0000EEFF>{0}</color>";
        private List<HyperLinkTag> m_tags = new List<HyperLinkTag>();

        /// <summary>
        /// The getter returns the rewritten text with colored labels, not the original anchor
        /// markup.
        /// </summary>
        public override string text {
            get {
                return base.text;
            }
            set {
                base.text = parseText(value);
            }
        }

        /// <summary>
        /// m_Text is the serialized field, which does not pass through the text setter, so it is
        /// parsed here instead.
        /// </summary>
        protected override void Awake() {
            if (!parsed) {
                m_Text = parseText(m_Text);
            }
        }

        /// <summary>
        /// This is virtual, so a subclass can change what a click does.
        /// </summary>
        public virtual void linkClicked(string url) {
            Application.OpenURL(url);
        }

        /// <summary>
        /// The event is marked used only when a link rectangle contains the click.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) {
            HyperLinkTag tag = getTagAtPosition(eventData.position);
            if (tag != null) {
                eventData.Use();
                linkClicked(tag.url);
            }
        }

        private HyperLinkTag getTagAtPosition(Vector2 position) {
            // Pointer y counts up from the bottom of the screen, while the stored rectangles use
            // top-down y, so it is flipped before testing. The first rectangle that contains the
            // point wins.
            position.y = Screen.height - position.y;
            foreach (KeyValuePair<Rect, HyperLinkTag> kvp in rects) {
                var rect = kvp.Key;
                if (rect.Contains(position)) {
                    return kvp.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// The catch block swallows any exception, including one from enumerating rects before the
        /// first mesh build has created it.
        /// </summary>
        private void OnGUI() {
            try {
                foreach (KeyValuePair<Rect, HyperLinkTag> kvp in rects) {
                    GUI.DrawTexture(kvp.Key, texture);
                }
            } catch {
            }
        }

        private void updateRects() {
            var generator = cachedTextGenerator;

            if (rects == null) {
                rects = new Dictionary<Rect, HyperLinkTag>();
            }
            rects.Clear();

            // A new 1x1 red texture is built on every rebuild.
            texture = new Texture2D(1, 1);
            texture.SetPixels(new Color[] { Color.red });
            texture.Apply();

            UIVertex[] vertices = generator.GetVerticesArray();

            Vector3[] corners = new Vector3[4];
            this.rectTransform.GetWorldCorners(corners);

            // The first line's height is used for every link rectangle, so each rectangle is one
            // line tall.
            float lineHeight = generator.lines[0].height;
            for (var i = 0; i < corners.Length; ++i) {
                corners[i] = Camera.main.WorldToScreenPoint(corners[i]);
            }

            // GetWorldCorners gives bottom-left at index 0 and top-right at index 2, so this is
            // the screen centre of the rect. Vertex positions are added to it as offsets.
            Vector2 textOrigin = new Vector2((corners[0].x + corners[2].x) / 2, (corners[0].y + corners[2].y) / 2);
            foreach (HyperLinkTag tag in m_tags) {
                UIVertex vertexA = vertices[tag.index * 4];
                // Each character has four vertices. Example: index 10 and label "Docs" give 10 + 4
                // + 28 - 4 = 38, which is vertex 152.
                UIVertex vertexZ = vertices[(tag.index + tag.text.Length + link_format.Length - 4) * 4];

                // Only a.y is flipped into top-down coordinates. Only z.x is used, as the right
                // edge for the width.
                Vector2 a = new Vector2(textOrigin.x + vertexA.position.x, Screen.height - textOrigin.y - vertexA.position.y);
                Vector2 z = new Vector2(textOrigin.x + vertexZ.position.x, textOrigin.y + vertexZ.position.y);

                // Links that produce an identical rectangle overwrite each other's entry.
                rects[new Rect(a, new Vector2(z.x - a.x, lineHeight))] = tag;
            }
        }

        /// <summary>
        /// The rectangles are recomputed after every mesh rebuild so they follow layout and size
        /// changes.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill) {
            base.OnPopulateMesh(toFill);
            updateRects();
        }

        private string parseText(string text) {
            parsed = true;
            // The lazy pattern matches each anchor up to its nearest closing </a>, in order of
            // appearance.
            Match match = Regex.Match(text, @"<a(.)*?>(.)*?</a>");
            List<HyperLinkTag> tags = new List<HyperLinkTag>();
            while (match.Success) {
                tags.Add(splitTag(match.Value));
                match = match.NextMatch();
            }

            m_tags = tags;
            if (tags.Count == 0) {
                return text;
            }

            foreach (HyperLinkTag tag in m_tags) {
                // The index is looked up in text that already holds earlier replacements. Replace
                // rewrites every copy of identical markup, not only the first.
                tag.index = text.IndexOf(tag.tag);
                text = text.Replace(tag.tag, string.Format(link_format, tag.text));
            }

            return text;
        }

        private HyperLinkTag splitTag(string tag) {
            // Example: <a href=page>Docs</a> splits into "page" and "Docs". Quotes around the URL
            // are kept, and any extra > produces more than two parts.
            string[] strings = tag.Split(new[] { "<a href=", ">", "</a>" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (strings.Length == 2) {
                return new HyperLinkTag() {
                    index = 0,
                    tag = tag,
                    url = strings[0],
                    text = strings[1],
                };
            }

            // A failed split still replaces its markup, with an empty colored span.
            Debug.LogWarning(string.Format("Could not parse HTMLTag: {0}. Invalid arg count.", tag));
            return new HyperLinkTag() {
                index = -1,
                tag = tag,
                url = string.Empty,
                text = string.Empty,
            };
        }
    }
}
