/*
 * Links a remote game session to the local roll-a-ball scene. Start resets the shared GameState,
 * creates a JigHelper for jigID and subscribes it to settings, current-state and progress
 * messages. OnSync and OnMessage take the same data as JSON strings and pass it to the same
 * handlers. OnStateChanged drives player input, screen events and the winner, and
 * OnSettingsChanged updates the PlayerManager. OnPlayerFinished reports a finished group back to
 * the session. Screen events are sent only after OnUILoaded has set loaded.
 */
using System;

using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityAtoms.Renmerel;
using Doozy.Engine;

namespace RollABall
{
	public class RollABallController : MonoBehaviour
	{
		[SerializeField] private GameState state;
		[SerializeField] public GameSettings settings;
		[SerializeField] private StyleSettingsVariable styleSettings;
		[SerializeField] private PlayerManager playerManager;

		[SerializeField] private PlayerIDProgressEvent playerProgress;

		[SerializeField] private string jigID = "roll-a-ball1";
		private JigHelper jigHelper;

		private bool loaded = false;

		void Start()
		{
			// Default state
			state.Reset();

			// Jig
			jigHelper = new JigHelper(jigID);
			jigHelper.CreateSubscriber<AlretroGameSettings, GameSettings>("settings", ref settings)
				.SubscribeChanges(OnSettingsChanged);
			jigHelper.CreateSubscriber<AlretroGameState, GameState>("current", ref state)
				.SubscribeChanges(OnStateChanged);
			jigHelper.SubscribeMessage<Vector2[]>("progress", SendProgress);

			// Initiate colors
			OnStyleChanged(styleSettings.Value);
		}

		void Update()
		{
		}

		void OnDestroy()
		{
			jigHelper.Dispose();
		}

		/// <summary>
		/// Sets loaded so that later state changes may send screen events, then loads the screen
		/// for the current state at once; Passive sends none.
		/// </summary>
		public void OnUILoaded()
		{
			loaded = true;

			// Load the proper UI
			switch (state.state)
			{
				case State.Joining:
					GameEventMessage.SendEvent("LoadJoinScreen");
					break;

				case State.Rolling:
					GameEventMessage.SendEvent("LoadCountDownScreen");
					break;

				case State.Finished:
					GameEventMessage.SendEvent("LoadEndScreen");
					break;
			}
		}

		public void OnStyleChanged(StyleSettings styleSettings)
		{
			// A null color leaves that group's color unchanged, as explained at UpdateColors.
			Color? color1 = styleSettings.GetColor(jigID, "group-1-color");
			Color? color2 = styleSettings.GetColor(jigID, "group-2-color");

			Color?[] colors = {color1, color2};
			UpdateColors(colors);
		}

		public void OnSync(string syncMessage)
		{
			Debug.Log("New sync received: " + syncMessage);
			// Each of the three keys is optional and is applied only when it is present with the
			// expected JSON type.
			var sync = JObject.Parse(syncMessage);
			Debug.Log("Sync message parsed.");

			if (sync["current"] is JObject currentToken)
			{				
				OnStateChanged(currentToken.ToObject<AlretroGameState>(), this.state);
			}

			if (sync["settings"] is JObject settingsToken)
			{
				OnSettingsChanged(settingsToken.ToObject<AlretroGameSettings>(), this.settings);
			}

			if (sync["colors"] is JArray colorsToken)
			{
				var colors = colorsToken.Select(jsonColor =>
				{
					try
					{
						// A string that cannot be parsed becomes null, so ["#ff0000", "x"] updates
						// only the first color.
						if (ColorUtility.TryParseHtmlString(jsonColor.ToString(), out Color newCol))
							return newCol;
						return (Color?)null;
					}
					catch
					{
						return (Color?)null;
					}
				}).ToArray();

				UpdateColors(colors);
			}
		}

		public void OnMessage(string message)
		{
			var socketMessage = JObject.Parse(message);

			if (socketMessage["progress"] is JArray progressArray)
			{
				// An element that cannot be converted becomes (0,0) instead of being dropped, so
				// each index still matches its player in SendProgress.
				var progress = progressArray.Select(p => 
				{
					try { return p.ToObject<Vector2>(); } 
					catch { return new Vector2(0, 0); }
				}).ToArray();

				SendProgress(progress);
			}
		}

		private void OnStateChanged(AlretroGameState newState, GameState currentState)
		{
			Debug.Log($"N {newState.state}, C {currentState.state}");

			// Load the proper UI
			if (newState.state != currentState.state)
			{
				switch (newState.state)
				{
					case State.Passive:
						playerManager.DisableInput();
						playerManager.ResetPlayers();
						currentState.Reset();
						break;

					case State.Joining:
						// Load screen
						if (loaded) GameEventMessage.SendEvent("LoadJoinScreen");
						break;

					case State.Rolling:
						// Load screen
						if (loaded) GameEventMessage.SendEvent("LoadCountDownScreen");
						break;

					case State.Finished:
						// Set the winner.
						playerManager.DisableInput();
						// The winner is the first group whose result is 0; results [2, 0] give
						// index 1, and that index is checked against Players before use.
						var winnerIndex = Array.FindIndex(newState.groups, group => group.result.HasValue && group.result.Value == 0);
						if (winnerIndex != -1 && winnerIndex < playerManager.Players.Length)
							currentState.winner = playerManager.Players[winnerIndex].playerState;

						// Load screen
						if (loaded) GameEventMessage.SendEvent("LoadEndScreen");
						break;
				}

			}

			// Update participants
			if (newState.state == State.Passive)
			{
				// Passive zeroes both counts; any other state reads groups[0] and groups[1], so it
				// needs at least two groups.
				playerManager.UpdateParticipants(new int[] { 0, 0});
			}
			else
			{
				playerManager.UpdateParticipants(new int[] { newState.groups[0].participants, newState.groups[1].participants });
			}

			// The new state is copied last, so the comparison above sees the previous one.
			currentState.state = newState.state;
			currentState.groups = newState.groups;
		}

		private void OnSettingsChanged(AlretroGameSettings newSettings, GameSettings currentSettings)
		{
			// Power goes to both the players and currentSettings, names go only to the players,
			// and laps only to currentSettings.
			playerManager.UpdatePower(newSettings.power);
			playerManager.UpdateNames(newSettings.groupNames);
			currentSettings.power = newSettings.power;
			currentSettings.laps = newSettings.laps;
		}

		// colors is a array where null indicates to not update that color.
		private void UpdateColors(Color?[] colors)
		{
			// The same array, nulls included, goes to the players and to settings.colors.
			playerManager.UpdatePlayerColors(colors);
			settings.colors = colors;
		}

		private void SendProgress(Vector2[] progress)
		{
			// Each entry's array index is passed as the player ID of the raised event.
			for (int i = 0; i < progress.Length; i++)
			{
				playerProgress.Invoke(i, progress[i]);
			}
		}

		public void OnPlayerFinished(PlayerState playerState)
		{
			// Index is -1 when playerState is not among the players.
			int index = Array.FindIndex(playerManager.Players, (player) => (player.playerState == playerState));
			Debug.Log($"Finished {index} ({playerState.name} - {playerState.Finished})");
			// The first finisher becomes the winner only if none has been set yet; a Finished
			// state update can also set it.
			if (state.winner == null) state.winner = playerState;

            // The finish is reported twice, through the message handler and as a jig action, both
            // carrying the group index.
            RenmerelMessageHandler.SendMessage(
				"roll-a-ball",
				"finished",
				new {group = index}
			);
            jigHelper.SendAction("group-finished", new {group = index});
        }

		public void OnGameStarted()
		{
			Debug.Log("Game started");
			// Input is turned on only here; Passive and Finished states turn it off.
			playerManager.EnableInput();
		}
	}

	// DeSerialized sync message. Variable names need to be lower case for deserialization to work.
	public class SyncMessage
	{
		public GameSettings settings;
		public GameState current;
	}
}
