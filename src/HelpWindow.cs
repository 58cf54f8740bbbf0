using UnityEngine;

/// <summary>
/// Two-page help panel; closing it only deactivates the object, so it can be reopened.
/// </summary>
public class HelpWindow : MonoBehaviour {

	public GameObject Page1;
	public GameObject Page2;
	public AudioClip SOUND_Click;
	AudioSource Audio;
	// Use this for initialization
	void Start ()
	{
		Page1.SetActive(true);
		Page2.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable()
	{
		// The AudioSource is fetched on enable so the click sound works before Start runs.
		Audio = GetComponent<AudioSource>();
	}

	public void CLICK_Page2()
	{
		Audio.PlayOneShot(SOUND_Click);
		Page1.SetActive(false);
		Page2.SetActive(true);
	}

	public void CLICK_Page1()
	{
		Audio.PlayOneShot(SOUND_Click);
		Page1.SetActive(true);
		Page2.SetActive(false);
	}

	public void CLICK_Close()
	{
		// Deactivating this object stops its own AudioSource, so the click plays at the listener.
		AudioSource.PlayClipAtPoint(SOUND_Click, Camera.main.transform.position);
		gameObject.SetActive(false);
	}
}
