// Stand-in for TMPro.TextMeshProUGUI (TextMesh Pro, not available here).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
