// Stand-in for TextMeshPro's UI text component (TMPro.TextMeshProUGUI): a graphic that keeps its
// text and colour; nothing is rendered.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
