// Stand-in for TextMesh Pro's TextMeshProUGUI: a UI text component holding its string.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
