/*
 * Draws one-pixel red lines through the screen centre, one vertical and one horizontal, in both
 * edit and play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShowGuidelines : MonoBehaviour
{
	Texture2D m_LineTexture;

	Texture2D LineTexture
	{
		get
		{
			// The 1x1 texture is created lazily on first use and made again if Unity has destroyed
			// it.
			if (m_LineTexture == null)
			{
				m_LineTexture = new Texture2D(1, 1);
				m_LineTexture.SetPixel(0, 0, Color.red);
				m_LineTexture.Apply();
			}
			return m_LineTexture;
		}
	}

	void OnGUI()
	{
		GUI.DrawTexture(new Rect(Screen.width * 0.5f, 0, 1, Screen.height), LineTexture);
		GUI.DrawTexture(new Rect(0, Screen.height * 0.5f, Screen.width, 1), LineTexture);
	}
}
