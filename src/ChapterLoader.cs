/*
 * Makes a chapter button load the story scene for its chapter, but only once the previous chapter
 * is cleared; chapter 1 is always open.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class ChapterLoader : MonoBehaviour
{
    public int Chapter;
    public Image Blocked;
    public TextMeshProUGUI LoadingText;
    private bool loadingChapter;

    // Use this for initialization
    private void Start()
    {
        // Returning here leaves the button without a listener and leaves the Blocked overlay
        // visible.
        if (Chapter > 1 && !GameInfo.IsChapterCleared(Chapter - 1))
        {
            return;
        }

        Button button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            // Stops repeated taps from starting several async loads.
            if (loadingChapter)
            {
                return;
            }
            loadingChapter = true;
            GameInfo.CurrentChapter = Chapter;
            SceneManager.LoadSceneAsync("StoryScene");
        });

        if (Blocked != null)
        {
            Blocked.gameObject.SetActive(false);
        }
    }
}
