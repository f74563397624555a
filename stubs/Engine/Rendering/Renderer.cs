// Stand-in for UnityEngine.Renderer (Unity engine, not available here). Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        Material m_Material;

        // Unity would give the renderer its own copy of a shared material; here both name one material.
        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }
    }
}
