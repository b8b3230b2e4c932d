// Stand-in for the Unity engine: UI images and texts, which the host prints as the screen.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.UIElements
{
    /// <summary>Holds nothing: the scripts name this namespace in using lines only.</summary>
    public static class Placeholder { }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
        public float fontSize = 36;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
