using UnityEngine;

namespace RollABall
{
	public enum State
	{
		Passive,
		Joining,
		Rolling,
		Finished
	}

	// One group of the synced game state; result is the group's place once it has one (0 wins).
	public class AlretroGroup
	{
		public int participants;
		public int? result;
	}

	// DeSerialized "current" sync message.
	public class AlretroGameState
	{
		public State state;
		public AlretroGroup[] groups;
	}

	[CreateAssetMenu(fileName = "New Game State", menuName = "Roll A Ball/Game State")]
	public class GameState : ScriptableObject
	{
		public State state;
		public AlretroGroup[] groups;
		public PlayerState winner;

		/// <summary>
		/// Back to Passive, with no groups and no winner.
		/// </summary>
		public void Reset()
		{
			state = State.Passive;
			groups = new AlretroGroup[0];
			winner = null;
		}
	}
}
