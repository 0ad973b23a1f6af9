using UnityEngine;

public class trainbot : MonoBehaviour {
    public float speed;
    public Vector3 vectr;
    float y;
	// Use this for initialization
	void Start () {
        y = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
        transform.Translate(vectr * speed * Time.deltaTime);
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }
}
