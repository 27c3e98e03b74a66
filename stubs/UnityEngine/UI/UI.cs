// Engine stand-in (not Unity): the UI and event-system types the scripts use. They hold what the
// scripts and the player set; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public float alpha = 1f;
        /// <summary>
        /// Jumps to target at once; Unity fades over the duration.
        /// </summary>
        public void CrossFadeAlpha(float target, float duration, bool ignoreTimeScale) => alpha = target;
    }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic
    {
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public Sprite sprite;
    }
    /// <summary>
    /// Unclamped here; Unity clamps value to the slider's range.
    /// </summary>
    public class Slider : Behaviour { public float value; }
    public class Toggle : Behaviour { public bool isOn; }
    public class Dropdown : Behaviour { public int value; }
    public class InputField : Behaviour { public string text = ""; }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
