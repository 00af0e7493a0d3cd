/*
 * Turns the Button on the same GameObject into a navigation control whose action depends on
 * SceneNameToLoad.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    public string SceneNameToLoad;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            switch (SceneNameToLoad)
            {
                case "AchievementsScene":
                case "MainScene":
                    // Going back to the menu or the achievements screen clears the last story
                    // position and the in-memory plot flags.
                    GameInfo.LastDecisionPoint = null;
                    GameInfo.LastStoryEntry = null;
                    GameInfo.ResetInfo();
                    break;
                // Quit and URL are special names that return before any scene load; every other
                // name is loaded as a scene.
                case "Quit":
                    Application.Quit();
                    return;
                case "URL":
                    Application.OpenURL( "http://books-author.example/sellingbooks.php" );
                    return;
            }
            StartCoroutine( LoadYourAsyncScene() );
        });
    }


    IEnumerator LoadYourAsyncScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync( SceneNameToLoad );
        // The loop only waits until loading is nearly done. Scene activation is allowed by
        // default, so the scene switches without further code.
        while( asyncLoad.progress < 0.89f )
        {
            yield return null;
        }
    }
}
