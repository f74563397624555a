/*
 * UI graphic that draws a ring as a mesh of quads. OnPopulateMesh sizes the outer radius to half
 * the rect's shorter side and takes the inner radius from thickness. DrawCircle then emits one
 * quad per subdivision, all in the graphic's colour. ExecuteInEditMode keeps the ring drawn in the
 * editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UICircle : Graphic
{
    [SerializeField]
    private float thickness = 0.1f;

    [SerializeField]
    private int subdivisions = 20;

    public float Thickness
    {
        get
        {
            return thickness;
        }
        set
        {
            thickness = value;
        }
    }

    public int Subdivisions
    {
        get
        {
            return subdivisions;
        }
        set
        {
            subdivisions = value;
        }
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        
        float outer = Mathf.Min(rectTransform.rect.width, rectTransform.rect.height) / 2;
        // Thickness is a fraction of the outer radius. A 100x60 rect with 0.1 gives outer 30 and
        // inner 27, and a thickness of 1 gives a filled disc.
        float inner = outer * (1 - thickness);

        DrawCircle(vh, inner, outer, this.color, this.color);
    }

    private void DrawCircle(VertexHelper vh, float innerRadius, float outerRadius, Color innerColor, Color outerColor)
    {
        UIVertex[] verts = new UIVertex[4]{
			UIVertex.simpleVert, 
			UIVertex.simpleVert, 
			UIVertex.simpleVert, 
			UIVertex.simpleVert
		};

        // Each segment spans step degrees; 20 subdivisions give 18°.
        float step = 360f / subdivisions;

        for (int i = 0; i < subdivisions; i++)
        {
            Vector2 normal1 = Quaternion.AngleAxis(step * i, Vector3.back) * Vector2.up;
            Vector2 normal2 = Quaternion.AngleAxis(step * (i + 1), Vector3.back) * Vector2.up;

            // The vertices run outer-end, inner-end, inner-start, outer-start, forming one quad
            // per segment centred on the pivot.
            verts[0].position = normal2 * outerRadius;
            verts[0].color = outerColor;
            verts[0].uv0 = ProjectUV(verts[0].position);

            verts[1].position = normal2 * innerRadius;
            verts[1].color = innerColor;
            verts[1].uv0 = ProjectUV(verts[1].position);

            verts[2].position = normal1 * innerRadius;
            verts[2].color = innerColor;
            verts[2].uv0 = ProjectUV(verts[2].position);

            verts[3].position = normal1 * outerRadius;
            verts[3].color = outerColor;
            verts[3].uv0 = ProjectUV(verts[3].position);

            vh.AddUIVertexQuad(verts);
        }
    }

    Vector2 ProjectUV(Vector3 pos)
    {
        // Maps a local position to UV space using the rect size and offsetting by the pivot, with
        // x mirrored.
        return new Vector2(-pos.x / rectTransform.rect.width + rectTransform.pivot.x, pos.y / rectTransform.rect.height + rectTransform.pivot.y);
    }
}
