// Stand-in for UnityEngine.UI.VertexHelper (Unity UI, not available here): keeps the vertices given.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();

        public int currentVertCount
        {
            get { return verts.Count; }
        }

        public void Clear()
        {
            verts.Clear();
        }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            // Unity also adds the quad's two triangles; here only the vertices are kept.
            for (int i = 0; i < 4; i++)
                this.verts.Add(verts[i]);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = verts[i];
        }
    }
}
