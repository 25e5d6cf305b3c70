/*
 * Returns to MainScene, restarting the game, when Submit2 is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverScreen : MonoBehaviour
{
    void Update()
    {
        if (Input.GetButtonDown("Submit2"))
            SceneManager.LoadScene("MainScene");
    }
}
