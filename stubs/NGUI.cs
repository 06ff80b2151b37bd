// Stand-in for NGUI, which can't be had here: only the members the game's scripts and the host call.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    float panelAlpha = 1;
    public float alpha { get => panelAlpha; set => panelAlpha = Math.Clamp(value, 0f, 1f); }
}

public class UISlider : MonoBehaviour
{
    float sliderValue;
    public float value { get => sliderValue; set => sliderValue = Math.Clamp(value, 0f, 1f); }
}

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIButton : MonoBehaviour
{
    /// <summary>
    /// This is set only by the host when it runs a line, whereas NGUI sets it for the button whose
    /// event is being handled.
    /// </summary>
    public static UIButton current;
}

public class UIScrollView : MonoBehaviour
{
}

public class UISprite : MonoBehaviour
{
}

// Moves from `from` to `to` over duration, after delay; PlayReverse moves back.
public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 0.5f;
    public float tweenFactor;
    float direction;
    float waited;

    public void Play() => Begin(1);
    public void PlayReverse() => Begin(-1);

    void Begin(float newDirection)
    {
        direction = newDirection;
        waited = 0;
    }

    protected void Update()
    {
        if (direction == 0 || (waited += Time.deltaTime) < delay)
            return;
        tweenFactor = Math.Clamp(tweenFactor + direction * Time.deltaTime / duration, 0f, 1f);
        Apply(tweenFactor);
        if (tweenFactor == 0 || tweenFactor == 1)
            direction = 0;
    }

    protected abstract void Apply(float t);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float t) => transform.localPosition = Vector3.Lerp(from, to, t);
}

public class TweenScale : UITweener
{
    public Vector3 from, to = new Vector3(1, 1, 1);
    protected override void Apply(float t) => transform.localScale = Vector3.Lerp(from, to, t);
}

// While enabled, eases its transform to target.
public class SpringPanel : MonoBehaviour
{
    public static SpringPanel instance;
    public Vector3 target;

    void Awake() => instance = this;
    void Update() => transform.localPosition = Vector3.Lerp(transform.localPosition, target, 10 * Time.deltaTime);
}
