// Stand-in for UnityEngine.PostProcessing.PostProcessingBehaviour (Post-processing Stack, not available here).
namespace UnityEngine.PostProcessing
{
    public sealed class PostProcessingBehaviour : MonoBehaviour
    {
    }
}
