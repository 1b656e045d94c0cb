// Part of a stand-in for the Unity engine: the UI components (UnityEngine.UI) the game's scripts use.
// Nothing is drawn; the values set on them (text, colour, sprite, fill, slider value, toggle state)
// are kept and read back.

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        // The alpha that CrossFadeAlpha sets on the canvas renderer (apart from color); no fade is shown.
        float mCanvasAlpha = 1f;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { mCanvasAlpha = alpha; }
    }

    public class Text : Graphic
    {
        public string text = "";
        // a prefab line may give the text the scene had: Text(0)
        internal override void InitFromPrefab(string args) { text = args; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        float mFillAmount = 1f;

        public float fillAmount
        {
            get { return mFillAmount; }
            set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    /// <summary>value is kept within minValue..maxValue.</summary>
    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;

        float mValue;

        public float value
        {
            get { return mValue; }
            set { mValue = value < minValue ? minValue : (value > maxValue ? maxValue : value); }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        /// <summary>0 is the bottom of the content, 1 the top.</summary>
        public float verticalNormalizedPosition;
    }
}
