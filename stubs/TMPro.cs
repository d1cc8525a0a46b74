// A plain stand-in for TextMeshPro: only the member that src/ calls.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
