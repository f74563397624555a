/*
 * Draws one texture onto another inside a clamped rectangle. Opaque source pixels are copied as
 * they are, and translucent ones are blended over the target. The modified target is then uploaded
 * in a single step.
 */
using UnityEngine;

/// <summary>
/// Extensions for Texture 2D.
/// </summary>
public static class Texture2DExtension {
	/// <summary>
	/// Superimposes the image.
	/// </summary>
	/// <param name="aTarget">Target texture.</param>
	/// <param name="aImage">Image.</param>
	/// <param name="aPos">Position and size on the target.</param>
    public static void SuperimposeImage(this Texture2D aTarget, Texture2D aImage, Rect aPos)
    {
        // The origin is pulled into the target's pixel range, so x = -5 becomes 0 and x = 300 on a
        // 256-wide texture becomes 255.
        aPos.x = Mathf.Min(Mathf.Max(0, aPos.x), aTarget.width-1);
        aPos.y = Mathf.Min(Mathf.Max(0, aPos.y), aTarget.height-1);
        // The size is cut so the region stops at the target's edge, for example width 100 at x =
        // 200 on a 256-wide target becomes 56.
        aPos.width = Mathf.Min(aPos.width, aTarget.width - aPos.x);
        aPos.height = Mathf.Min(aPos.height, aTarget.height - aPos.y);

        int startX = (int)aPos.x;
        int startY = (int)aPos.y;
        for (int x = startX; x < startX + aPos.width; x++) {
            for (int y = startY; y < startY + aPos.height; y++) {
                Color image = aImage.GetPixel (x - startX, y - startY);
                // This is a standard "over" blend in which the target's own alpha is ignored and
                // the written pixel is always opaque; source r = 1 at a = 0.25 over target r = 0
                // gives 0.25.
                if (image.a < 1) { // Alpha blending required
                    Color target = aTarget.GetPixel (x, y);
                    float newR = image.r * image.a + target.r * (1f - image.a);
                    float newG = image.g * image.a + target.g * (1f - image.a);
                    float newB = image.b * image.a + target.b * (1f - image.a);
                    
                    image.r = newR;
                    image.g = newG;
                    image.b = newB;
                    image.a = 1;
                }
                
                aTarget.SetPixel(x,y,image);
            }
        }
        
        // All SetPixel writes above reach the GPU only through this single Apply after the loops.
        aTarget.Apply();
    }
}
