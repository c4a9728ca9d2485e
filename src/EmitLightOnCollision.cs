/*
 * Makes the material glow briefly on each collision. A coroutine raises the emission color to a
 * peak in fixed steps every 0.05 seconds, lowers it again, and then switches emission off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class EmitLightOnCollision : MonoBehaviour
{
    [SerializeField] private Color defaultColor;
    [SerializeField] private float defaultIntensity;
    [SerializeField] private Color glowColor;
    [SerializeField] private float emissionIntensity;
    [SerializeField] private float intensityIncrement; 
    private MeshRenderer renderer;
    private Material material; 

    // Start is called before the first frame update
    void Start()
    {
        renderer = gameObject.GetComponent<MeshRenderer>();
        // Reading renderer.material gives this renderer its own material instance, so the glow
        // affects only this object.
        material = renderer.material; 

        material.EnableKeyword("_EMISSION");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnCollisionEnter(Collision collision)
    {
        // Each collision starts another coroutine, and coroutines that overlap take turns writing
        // the emission color.
        StartCoroutine("glowObject");
    }

    IEnumerator glowObject()
    {
        float curIntensity = 0.0f; 

        material.EnableKeyword("_EMISSION"); 
        material.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;

        // With emissionIntensity 1 and an increment of 0.25, the rise shows 0, 0.25, 0.5 and 0.75,
        // and the fall shows 1, 0.75, 0.5 and 0.25, each step lasting 0.05 seconds.
        while (curIntensity < emissionIntensity)
        {
            material.SetColor("_EmissionColor", glowColor * curIntensity);
            curIntensity += intensityIncrement;

            yield return new WaitForSeconds(0.05f);
        }

        while (curIntensity > 0)
        {
            material.SetColor("_EmissionColor", glowColor * curIntensity);
            curIntensity -= intensityIncrement;

            yield return new WaitForSeconds(0.05f);
        }

        material.DisableKeyword("_EMISSION");
        material.globalIlluminationFlags = MaterialGlobalIlluminationFlags.EmissiveIsBlack;
        material.SetColor("_EmissionColor", Color.black); 
    }
}
