using UnityEngine;

namespace RollABall
{
	public class Player : MonoBehaviour
	{
		public PlayerState playerState;

		public Rigidbody Body { get; private set; }
		public Renderer Renderer { get; private set; }
		public Vector3 StartPosition { get; private set; }

		/// <summary>
		/// The start position is where the scene placed the player.
		/// </summary>
		void Awake()
		{
			Body = GetComponent<Rigidbody>();
			Renderer = GetComponent<Renderer>();
			StartPosition = transform.position;
		}
	}
}
