using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldShortcut : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The A key jumps straight to the World scene.
		if(Input.GetKeyDown(KeyCode.A)){
			SceneManager.LoadScene ("World");
		}
	}
}
