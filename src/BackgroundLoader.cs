/*
 * Loads BackgroundScene additively on start, keeping the current scene loaded alongside it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackgroundLoader : MonoBehaviour
{
	void Start()
	{
		SceneManager.LoadScene("BackgroundScene", LoadSceneMode.Additive);
	}
}
