/*
 * Cycles the material color through a list on a repeating timer and can also set an emission color
 * scaled by an intensity. OnEnable resets the index and restarts the timer. Each tick shows the
 * current color and moves on, either in order or at random. When the index passes the end, the
 * timer stops and, if looping is set, restarts after the same delay.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class ColorSwitcher : MonoBehaviour
{
    private MeshRenderer meshRenderer;
    [SerializeField] private Color[] colors;
    [SerializeField] private bool isEmitting;
    [SerializeField] private float emissionIntensity;
    [SerializeField] private float secondsBetweenColors;
    [SerializeField] private float delay;
    [SerializeField] private bool isRandom; 
    [SerializeField] private bool looping; 
    private int currentColorIndex = 0;

    private void OnEnable()
    {
        ResetCurrentColorIndex();
        // Clears a repeating call left over from an earlier enable, so two timers never drive the
        // same index.
        CancelInvoke();
        meshRenderer = GetComponent<MeshRenderer>();
        SetupInvoker();
    }   

    // Update is called once per frame
    void Update()
    {
        
    }

    private void SetupInvoker() {
        InvokeRepeating("ShowNextColor", delay, secondsBetweenColors);
    }

    private void ShowNextColor() {
        if (currentColorIndex < colors.Length) {
            meshRenderer.material.color = colors[currentColorIndex];

            if (isEmitting)
            {
                meshRenderer.material.SetColor("_EmissionColor", colors[currentColorIndex]*emissionIntensity);
                meshRenderer.material.EnableKeyword("_EMISSION");
            }

            if (isRandom)
            {
                // Random.Range with int bounds never returns colors.Length, so in random mode the
                // end-of-list branch is never reached and the cycle runs until the component is
                // disabled.
                currentColorIndex = Random.Range(0, colors.Length);
            } else 
            {
                currentColorIndex++;
            }
        } else {
            CancelInvoke();
            ResetCurrentColorIndex();

            if (looping)
            {
                SetupInvoker();
            }
        }
    }

    void ResetCurrentColorIndex() {
        currentColorIndex = 0;
    }
}
