using UnityEngine;

public class destroyMe : MonoBehaviour {
    float timer = 0;
    public float deathtimer =10f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Counts scaled time from spawn and destroys the object once deathtimer is reached.
        timer += 1 * Time.deltaTime;

        if (timer >= deathtimer)
        {
            Destroy(gameObject);
        }
	}
}
