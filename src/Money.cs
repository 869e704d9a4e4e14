using UnityEngine;

/// <summary>
/// Speed starts at zero and grows by 10 each second, so the fall accelerates.
/// </summary>
public class Money : MonoBehaviour
{
    float speed;
    public float rot=10f;
    // Start is called before the first frame update
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 0, rot * Time.deltaTime);
        transform.Translate(speed*Time.deltaTime*Vector3.down, Space.World);
        if (transform.position.y < -10f) Destroy(gameObject);
        speed += 10 * Time.deltaTime;
    }
}
