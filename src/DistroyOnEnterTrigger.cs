using UnityEngine;

public class DistroyOnEnterTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Destroys any object that enters. This needs a trigger collider here and a Rigidbody on one
    /// of the two objects.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        
        Destroy(other.gameObject);
    }
}
