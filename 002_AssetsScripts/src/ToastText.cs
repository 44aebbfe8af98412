/*
 * A pooled UI label that slides toward a target vertical offset and fades out, then returns itself
 * to the pool once it is transparent. setup resets the timer, the offset and the alpha each time
 * the label is reused. Update eases the RatioMove offset with SmoothDamp and starts fading after
 * 1.5 s, or sooner if the label leaves its parent's rect. During the fade, alpha comes from
 * m_fade_curve, and a near-zero value calls remove().
 */
using Assets.Scripts.Utilities.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class ToastText : PoolableObject
{
    [SerializeField] private Text m_text;
    public Text Text { get { return m_text; } }

    [SerializeField] private Timer m_timer;
    [SerializeField] private Assets.Scripts.UI.RatioMove m_ratio_move;
    [SerializeField] private float m_smooth_time = 0.15f;
    private Vector2 m_velocity = Vector2.zero;
    private Vector2 m_target_pos = Vector2.zero;
    [SerializeField] private AnimationCurve m_fade_curve;
    private float m_start_alpha;
    private RectTransform m_parent_rect;
    private RectTransform m_transform;
    private bool m_fading = false;
    private float m_time = 0.0f;

    protected override void Awake()
    {
        m_start_alpha = Text.color.a;
        m_parent_rect = transform.parent as RectTransform;
        m_transform = transform as RectTransform;
    }

    public override void setup()
    {
        base.setup();
        m_timer.Trigger();
        m_velocity = Vector2.zero;
        m_target_pos = Vector2.zero;
        m_ratio_move.RatioOffset = new Vector2(0, -0.5f);
        m_fading = false;
        m_time = 0.0f;
        updateColorAlpha(m_start_alpha);
    }

    protected override void Update()
    {
        if ((Vector2)m_ratio_move.RatioOffset != m_target_pos)
        {
            m_ratio_move.RatioOffset = Vector2.SmoothDamp((Vector2)m_ratio_move.RatioOffset, m_target_pos, ref m_velocity, m_smooth_time);
        }

        if (!m_fading)
        {
            // m_time counts the visible time until fading starts and then the position on the fade
            // curve, so it is reset to zero when fading begins.
            if (!m_parent_rect.rect.Contains(m_transform.anchoredPosition) || m_time >= 1.5f)
            {
                m_fading = true;
                m_time = 0.0f;
            }
        }

        if (m_fading)
        {
            updateColorAlpha(m_fade_curve.Evaluate(m_time));
        }
        m_time += Time.deltaTime;
    }

    public void increment()
    {
        // Each call moves the target one unit up, so a target y of 2 becomes 3; the int cast drops
        // any fraction.
        setTarget((int)m_target_pos.y + 1);
    }

    public void setTarget(int target)
    {
        m_target_pos = new Vector2(0, target);
    }

    private void updateColorAlpha(float alpha)
    {
        // At or below 0.001 the label goes back to the pool instead of being recolored, so a fade
        // curve that ends at zero ends the toast.
        if(alpha <= 0.001)
        {
            remove();
            return;
        }

        Color color = Text.color;
        color.a = alpha;
        Text.color = color;
    }
}
