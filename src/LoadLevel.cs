/*
 * Button handlers that load the scene at build index 1 to play and the scene at index 0 to return.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour
{
    public void PlayButton()
    {
        SceneManager.LoadScene(1);
    }
    public void ReturnButton()
    {
        SceneManager.LoadScene(0);
    }
}
