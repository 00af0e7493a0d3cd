using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene's start: caches the chapters for GameInfo and loads the main menu.
/// </summary>
public class FirstTimeRun : MonoBehaviour
{
    private void Awake()
    {
        ChapterEntry[] chapters = new ChapterEntry[GameInfo.ChapterCount];
        for( int i = 0; i < chapters.Length; i++ )
        {
            chapters[i] = Resources.Load<ChapterEntry>( "Chapter" + ( i + 1 ) );
        }
        GameInfo.CacheChapterEntryFiles( chapters );
    }

    public void LoadGame()
    {
        SceneManager.LoadSceneAsync( "MainScene" );
    }
}
