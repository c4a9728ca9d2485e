/*
 * Keeps this object at a fixed offset from stickTo, taken once in Start and reapplied in
 * LateUpdate so it follows that frame's movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace RollABall
{
    public class StickToGameObject : MonoBehaviour
    {
        public GameObject stickTo;
        private Vector3 offset;

        void Start()
        {
            offset = transform.position - stickTo.transform.position;
        }

        void LateUpdate()
        {
            transform.position = stickTo.transform.position + offset;
        }
    }
}
