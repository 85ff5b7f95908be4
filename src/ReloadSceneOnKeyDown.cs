/*
 * Reloads the active scene by build index when the configured key, R by default, is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadSceneOnKeyDown : MonoBehaviour
{

	public KeyCode reloadKey = KeyCode.R;

	void Update ()
	{
		if (Input.GetKeyDown(reloadKey))
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		}
	}
}
