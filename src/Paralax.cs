using UnityEngine;

public class Paralax : MonoBehaviour
{
    public float mul = 1.0f;
    public Transform target;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = transform.position;
        // The x position mirrors the target's x scaled by mul; y and z keep their scene values.
        pos.x = -target.position.x * mul;
        transform.position = pos;
    }
}
