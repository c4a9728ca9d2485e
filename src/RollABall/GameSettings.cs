using UnityEngine;

namespace RollABall
{
	// DeSerialized "settings" sync message.
	public class AlretroGameSettings
	{
		public float power;
		public int laps;
		public string[] groupNames;
	}

	[CreateAssetMenu(fileName = "New Game Settings", menuName = "Roll A Ball/Game Settings")]
	public class GameSettings : ScriptableObject
	{
		public float power;
		public int laps;
		// One colour per group; null keeps that group's colour.
		public Color?[] colors;
	}
}
