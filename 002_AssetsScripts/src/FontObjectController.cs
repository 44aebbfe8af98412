/*
 * Animates a pooled floating text label. setText places and colours it, setup restarts its clock,
 * and each Update samples animation curves at the elapsed time to drive opacity, movement and
 * scale. When m_time_alive is reached, the object removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Dorlezo.GameMath;

namespace Assets.Scripts
{
    public class FontObjectController : PoolableObject
    {
        [SerializeField]
        private Text m_text;

        [SerializeField]
        private CanvasGroup m_group;

        [SerializeField]
        private Outline m_flasher;

        [SerializeField]
        private AnimationCurve m_speed;

        [SerializeField]
        private AnimationCurve m_fade_curve;

        [SerializeField]
        private AnimationCurve m_scale_curve;

        [SerializeField]
        private AnimationCurve m_flash_curve;

        private RectTransform m_rect_transform;

        private float m_speed_multiplier;

        private float m_time;

        [SerializeField]
        private float m_time_alive = 1.5f;

        private Vector2 m_dir = Vector2.zero;

        private Vector3 m_scale = Vector3.one;

        protected override void Awake()
        {
            m_rect_transform = this.GetComponent<RectTransform>();
        }

        public void setText(string text, Color color, Vector3 pos, Vector3 dir, float speed, float scale = 1.0f)
        {
            // Covers a call made before Awake has filled the field.
            if(m_rect_transform == null)
                m_rect_transform = this.GetComponent<RectTransform>();
            m_scale = Vector3.one * scale;
            m_text.text = text;
            m_text.color = color;
            m_rect_transform.anchoredPosition = pos;
            m_dir = dir;
            m_speed_multiplier = speed;

            
        }

        public override void setup()
        {
            base.setup();
            m_time = 0f;
            // Runs one Update at once so the label shows its time-zero curve values before its
            // first frame; this also advances m_time by the current deltaTime.
            Update();
        }

        protected override void Update()
        {
            base.Update();
            setColor(m_fade_curve.Evaluate(m_time));
            move(m_speed.Evaluate(m_time));
            transform.localScale = m_scale * m_scale_curve.Evaluate(m_time);

            // Time advances after sampling, so the first sample uses 0; with m_time_alive at 1.5,
            // the label is removed on the first frame where the summed time reaches 1.5 seconds.
            m_time += Time.deltaTime;
            if (m_time >= m_time_alive)
                remove();
        }

        private void move(float speed)
        {
            // Per-frame displacement is direction × curve speed × frame time × the multiplier from
            // setText; the z of the direction passed to setText is lost when it is stored as a
            // Vector2.
            m_rect_transform.anchoredPosition += m_dir * speed * Time.deltaTime * m_speed_multiplier;
        }

        private void setColor(float alpha)
        {
            m_group.alpha = alpha;
        }
    }
}
