/*
 * Holds prefabs and board dimensions for a plinko board, set in the Inspector. The private helpers
 * derive a column spacing from the board width, log the local bounds of an object's renderers, and
 * remove every child of this object.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Plinko
{
    public class PlinkoBoardGenerator : MonoBehaviour
    {
        [SerializeField]
        private GameObject chip;
        [SerializeField]
        private GameObject pin;
        [SerializeField]
        private float boardWidth;
        [SerializeField]
        private float boardHeight;
        [SerializeField]
        private float distance;
        [SerializeField]
        private float rowGapMultiplier;

        private int numberOfRows;
        private int numberOfCols;
        private float chipRadius;

        void Start()
        {
        }

        void Update()
        {

        }
        private int CalculateColDistance()
        {
            // Divides the width by 5 and rounds halves away from zero, so a width of 12.5 gives 3
            // and a width of 12 gives 2.
            return (int)System.Math.Round(boardWidth / 5, MidpointRounding.AwayFromZero);
        }

        private void CalculateLocalBounds(GameObject parent)
        {
            Quaternion currentRotation = parent.transform.rotation;
            // Renderer bounds are world-axis-aligned, so rotation is zeroed while they are
            // gathered and restored at the end.
            parent.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            // Starts from a zero-size box at the parent's position, so that point always lies
            // inside the result.
            Bounds bounds = new Bounds(parent.transform.position, Vector3.zero);
            foreach (Renderer r in parent.GetComponentsInChildren<Renderer>())
            {
                bounds.Encapsulate(r.bounds);
            }
            // Shifts the center to be relative to the parent, which makes the logged bounds local.
            Vector3 localCenter = bounds.center - parent.transform.position;
            bounds.center = localCenter;
            Debug.Log("The local bounds of this model is " + bounds);
            parent.transform.rotation = currentRotation;
        }

        private void DestroyAllChildObject()
        {
            // ToList copies the children first, so destroying them does not change the collection
            // being looped over.
            foreach (Transform child in transform.Cast<Transform>().ToList())
            {
                DestroyImmediate(child.gameObject);
            }
        }
    }
}
