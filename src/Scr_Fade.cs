/*
 * Loads the scene with the given build index at once through SceneManager.LoadScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scr_Fade : MonoBehaviour
{
    //0 game, 1 map
    public static void SetScene (int i)
    {
        SceneManager.LoadScene(i);
    }
}
