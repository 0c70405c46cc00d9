/*
 * Chooses the first scene: MainScene once the stored TutorialFinished flag is true, otherwise the
 * Tutorial scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class Loading : MonoBehaviour
{
    void Start()
    {
        if (ObscuredPrefs.GetBool("TutorialFinished"))
        {
            SceneManager.LoadScene("MainScene");
        }
        else
        {
            SceneManager.LoadScene("Tutorial");
        }
    }
}
