/*
 * Shows the cake-stirring progress bar, which slides in from above, fills from left to right as
 * percent is added, and slides out before destroying itself. Callers move it with either
 * AddPersent or SetPercent, or with SetIncrementPercent to animate toward a target. Both setters
 * clamp the value to 0..1, resize the mask, report it through onScoreChanged, and raise onFinished
 * once it reaches 1.
 */
using TabTale;
using UnityEngine;
using ZenmeNia;
using Game;

public class CakeStirrerProcess : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_ProcessMask;
    /// <summary>
    /// Fill fraction, kept in 0..1 by every setter.
    /// </summary>
    private float m_Persent;
    public System.Action onFinished = () => { };
    public System.Action<float> onScoreChanged = (t) => { };

    /// <summary>
    /// Id of the running LeanTween value tween; int.MaxValue means none has been started yet.
    /// </summary>
    private int uniqueId = int.MaxValue;

    public static CakeStirrerProcess Create() {
        return TallenorLoad.Instantiate<CakeStirrerProcess>("cake_stirrer_bar", TallenorMainController.Canvas_UI.transform);
    }

    private void Awake()
    {
        // Starts above the resting height so Start can slide it down to 320.
        transform.SetLocal_Y(450);
        // Zero width until the first update; after that the width is never below 12.
        m_ProcessMask.SetWidth(0);
    }

    private void Start()
    {
        CCAction.MoveLocalY(gameObject, 320, 0.5f, LeanTweenType.linear);
    }

    public void AddPersent(float persent) {
        if (m_Persent >= 1) {
            return;
        }
        // Adding after reaching 1 is ignored by the guard above, so onFinished fires only once
        // through this path.
        m_Persent += persent;
        m_Persent = Mathf.Clamp(m_Persent, 0f, 1f);
        // Maps 0..1 onto 12..488 pixels, so 0.5 gives 12 + 238 = 250.
        float width = 12 + 476 * m_Persent;
        if (m_ProcessMask != null) {
            m_ProcessMask.SetWidth(width);
        }
        onScoreChanged(m_Persent);
        if (m_Persent == 1) {
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Process_End);
            onFinished();
        }
    }

    public void SetPercent(float persent) {
        m_Persent = persent;
        m_Persent = Mathf.Clamp(m_Persent, 0f, 1f);
        float width = 12 + 476 * m_Persent;
        m_ProcessMask.SetWidth(width);
        onScoreChanged(m_Persent);
        if (m_Persent == 1)
        {
            TallenorAudio.PlaySound(TallenorAudioID.Cake_Process_End);
            onFinished();
        }
    }

    /// <summary>
    /// Cancels any previous tween first so two tweens never fight over the bar, then animates from
    /// the current value to the target over one second, with every step going through SetPercent.
    /// </summary>
    public void SetIncrementPercent(float persent) {
        if (uniqueId != int.MaxValue) {
            LeanTween.cancel(gameObject, uniqueId);
        }
        uniqueId = LeanTween.value(gameObject, m_Persent, persent, 1).setOnUpdate((float value) => {
            SetPercent(value);
        }).uniqueId;
    }

    public void Hide() {
        // Reverses the intro slide before destroying the bar.
        LeanTween.moveLocalY(gameObject, 450, 0.5f).setOnComplete(()=> {
            Destroy(this.gameObject);
        });
    }
}
