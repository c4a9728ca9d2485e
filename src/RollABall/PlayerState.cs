/*
 * A ScriptableObject per player holding the name, participant count and finished flag that
 * PlayerManager writes.
 */
using UnityEngine;

namespace RollABall
{
	[CreateAssetMenu(fileName = "New Player State", menuName = "Roll A Ball/Player State")]
	public class PlayerState : ScriptableObject
	{
		public string PlayerName = "";
		public int Participants;
		public bool Finished;
	}
}
