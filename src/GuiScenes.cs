/*
 * Asset listing GUI scenes by path and build index.
 */
using UnityEngine;

public class GuiScenes : ScriptableObject
{
  public GuiViewScene[] Scenes;
}

[System.Serializable]
public class GuiViewScene
{
  public string Path;
  public int BuildIndex;
}
