/*
 * Loads a scene by build index, replacing the scenes currently loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Navigator : MonoBehaviour
{

    public void NavigateTo(int level)
    {
        SceneManager.LoadScene(level);
    }

}
