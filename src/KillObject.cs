using UnityEngine;

public class KillObject : MonoBehaviour
{
    public float KillTime = 4.0f;
    // Use this for initialization
    void Start () {
        // The object destroys itself KillTime seconds after Start, for temporary effects like
        // confetti.
        Destroy(this.gameObject, KillTime);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
