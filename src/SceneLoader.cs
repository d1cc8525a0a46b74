/*
 * Each public method replaces the current scene with one named scene, which must be in the build
 * settings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void ReadingScene()
    {
        SceneManager.LoadScene("TarotReadingMainScene");
    }

    public void HomeScreen()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
