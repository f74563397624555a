/*
 * Tuning values for ad-driven time warps. They are loaded on first access from a Resources asset
 * named GameData and cached in a static field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameData", menuName = "Data/Game data")]
public class GameData : ScriptableObject
{
	public IncrementalAmount minimumGenerationForAdTimewarp;
	public double maxTimeBetweenAdTimewarp = 3.0;
	public double firstTimeAdTimewarp = 5.0;

	static private GameData m_Inst;

	public static GameData Inst
	{
		get
		{
			if(m_Inst == null) {
				m_Inst = Resources.Load<GameData>("GameData");
			}
			return m_Inst;
		}
	}
}
