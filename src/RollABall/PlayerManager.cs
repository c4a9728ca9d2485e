using System;
using UnityEngine;
using UnityEngine.Events;

namespace RollABall
{
	// Player index and that player's progress vector.
	[Serializable]
	public class PlayerIDProgressEvent : UnityEvent<int, Vector2> { }

	public class PlayerManager : MonoBehaviour
	{
		[SerializeField] private Player[] players;

		private float power;
		private bool inputEnabled;

		public Player[] Players => players;

		public void EnableInput()
		{
			inputEnabled = true;
		}

		public void DisableInput()
		{
			inputEnabled = false;
		}

		/// <summary>
		/// Back to the start position, still, and not finished.
		/// </summary>
		public void ResetPlayers()
		{
			foreach (Player player in players)
			{
				player.transform.position = player.StartPosition;
				player.Body.velocity = Vector3.zero;
				player.Body.angularVelocity = Vector3.zero;
				player.playerState.Finished = false;
			}
		}

		public void UpdateParticipants(int[] participants)
		{
			for (int i = 0; i < players.Length && i < participants.Length; i++)
				players[i].playerState.Participants = participants[i];
		}

		public void UpdateNames(string[] names)
		{
			for (int i = 0; i < players.Length && i < names.Length; i++)
				players[i].playerState.PlayerName = names[i];
		}

		public void UpdatePower(float power)
		{
			this.power = power;
		}

		// colors is a array where null indicates to not update that color.
		public void UpdatePlayerColors(Color?[] colors)
		{
			for (int i = 0; i < players.Length && i < colors.Length; i++)
				if (colors[i].HasValue)
					players[i].Renderer.material.color = colors[i].Value;
		}

		/// <summary>
		/// Listener of the PlayerIDProgressEvent: while input is enabled, the player is pushed by its
		/// progress on the ground plane, times power.
		/// </summary>
		public void OnPlayerProgress(int playerID, Vector2 progress)
		{
			if (!inputEnabled || playerID >= players.Length)
				return;
			players[playerID].Body.AddForce(new Vector3(progress.x, 0, progress.y) * power, ForceMode.Impulse);
		}
	}
}
