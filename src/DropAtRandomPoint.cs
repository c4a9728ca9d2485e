using UnityEngine;

public class DropAtRandomPoint : MonoBehaviour
{
    [SerializeField] private GameObject chip;
    private Collider collider;

    // Start is called before the first frame update
    void Start()
    {
        collider = GetComponent<Collider>();
    }

    // Update is called once per frame
    void Update()
    {   
        // Spawns one chip per press of the space key.
        if(Input.GetKeyDown("space")) {
            Instantiate(chip, GetRandomPointInCollider(), Quaternion.identity);
        }
    }

    /// <summary>
    /// Samples the collider's axis-aligned bounds, not its shape, so a point can fall outside a
    /// sphere or mesh collider.
    /// </summary>
    Vector3 GetRandomPointInCollider()
    {
       return new Vector3(Random.Range(collider.bounds.min.x, collider.bounds.max.x), Random.Range(collider.bounds.min.y, collider.bounds.max.y), Random.Range(collider.bounds.min.z, collider.bounds.max.z));
    }
}
