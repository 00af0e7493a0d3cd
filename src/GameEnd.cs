/*
 * Drives both the end-of-chapter screen and the game-over screen; whether EndHeader is assigned
 * decides which one this is. On Start it builds the closing text from GameInfo.LastStoryEntry,
 * wires the replay and load buttons, picks the music, records achievements and sets up paging. If
 * the text spans several pages, the AnimatePages coroutine advances it on a timer until
 * FlipToNextPage or FlipToPreviousPage stops it. counterToFlipPage is the timer all three share.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using System.Collections;

public class GameEnd : MonoBehaviour
{
    public TextMeshProUGUI EndText;
    public TextMeshProUGUI EndHeader;
    public Button replayButton;
    public Button loadButton;
    public Button achievements;
    public Button mainMenuButton;
    public Button NextPageButton;
    public Button PrevPageButton;
    public Button SecretButton;

    /// <summary>
    /// Seconds each page stays up before AnimatePages moves on.
    /// </summary>
    public float PageFlippingTime = 3f;
    float counterToFlipPage = 0f;

    private void Start()
    {

        string finalEndText = string.Empty;
        // Each paragraph goes through ProcessParagraph so conditional tags resolve against the
        // current plot flags; paragraphs that resolve to empty are dropped.
        for( int i = 0; i < GameInfo.LastStoryEntry.Pharagraphs.Count; i++ )
        {
            string processedString = GameInfo.ProcessParagraph( GameInfo.LastStoryEntry.GetPharagraph( i ) );
            if( string.IsNullOrEmpty( processedString ) )
            {
                continue;
            }
            finalEndText += processedString;

            // Adds a blank line between paragraphs, but none after the last index.
            if( i < GameInfo.LastStoryEntry.Pharagraphs.Count - 1 )
            {
                finalEndText += "\n\n";
            }
        }
        EndText.SetText( finalEndText );

        if( replayButton != null )
        {
            replayButton.onClick.AddListener( () =>
            {
                SceneManager.LoadSceneAsync( "StoryScene" );
            } );
        }

        if( loadButton != null )
        {
            loadButton.onClick.AddListener( () =>
            {
                // Unlike replay, this clears LastDecisionPoint before reloading the story scene.
                GameInfo.LastDecisionPoint = null;
                SceneManager.LoadSceneAsync( "StoryScene" );
            } );
        }

        if( EndHeader != null )
        {
            EndHeader.SetText( "Chapter " + GameInfo.CurrentChapter + " Completed" );
            // Chapter achievement
            GameInfo.Achievements.ClearAchievement( "Ch" + GameInfo.CurrentChapter + "Done" );
            SoundManager.Instance.PlayMusic( GameInfo.CurrentChapterEntry.EndMusic, SoundMode.EndGame );
            // The chapter 4 completion screen also reveals SecretButton.
            if( GameInfo.CurrentChapter == 4 )
            {
                SecretButton.gameObject.SetActive( true );
            }
        }
        else
        {
            // No header means the game-over screen, so game-over music plays instead.
            SoundManager.Instance.PlayMusic( GameInfo.CurrentChapterEntry.GameOverMusic, SoundMode.GameOver );
        }

        // Extra achievements apply only to an ending whose ID contains PerfectEnd, in chapters 2
        // to 4, and each chapter is blocked by its own plot flag.
        if( GameInfo.LastStoryEntry.ID.Contains( "PerfectEnd" ) )
        {
            switch( GameInfo.CurrentChapter )
            {
                case 2:
                    if( !GameInfo.IsPlotFlagged( "ImperfectRun" ) )
                    {
                        GameInfo.Achievements.ClearAchievement( "HistoricCh2" );
                    }
                    break;
                case 3:
                    if( !GameInfo.IsPlotFlagged( "ImperfectRun" ) )
                    {
                        GameInfo.Achievements.ClearAchievement( "HistoricCh3" );
                    }
                    break;
                case 4:
                    if( !GameInfo.IsPlotFlagged( "McAllisterNoRespect" ) )
                    {
                        GameInfo.Achievements.ClearAchievement( "HistoricCh4" );
                    }
                    break;
            }
        }

        // The ending's story entry ID is used as an achievement ID, as is each flagged plot name
        // through ClearPlotAchievements.
        GameInfo.Achievements.ClearAchievement( GameInfo.LastStoryEntry.ID );
        GameInfo.ClearPlotAchievements();

        // Forces TextMeshPro to lay out the new text now, so textInfo.pageCount is current in this
        // same frame.
        EndText.ForceMeshUpdate();
        if( EndText.textInfo.pageCount > 1 )
        {
            // Started by name so the string-based StopCoroutine calls in the flip methods can stop
            // it.
            StartCoroutine( "AnimatePages" );
        }
        else
        {
            // A single page needs no navigation.
            NextPageButton.interactable = PrevPageButton.interactable = false;
        }
    }

    IEnumerator AnimatePages()
    {

        while( true )
        {

            counterToFlipPage += Time.deltaTime;
            // Example: with PageFlippingTime 3 and three pages, page 2 shows after about 3 seconds
            // and page 3 after about 6. At about 9 seconds the loop breaks, because pageToDisplay
            // is 1-based and already equals pageCount.
            if( counterToFlipPage > PageFlippingTime )
            {

                if( EndText.pageToDisplay < EndText.textInfo.pageCount )
                {
                    EndText.pageToDisplay += 1;
                }
                else
                {
                    break;
                }

                counterToFlipPage = 0f;

            }

            yield return null;

        }

    }

    public void FlipToNextPage()
    {
        if( EndText.pageToDisplay < EndText.textInfo.pageCount )
        {
            EndText.pageToDisplay += 1;
        }
        counterToFlipPage = 0f;
        // A manual flip ends automatic paging for the rest of this screen, since only Start starts
        // the coroutine.
        StopCoroutine( "AnimatePages" );
    }

    public void FlipToPreviousPage()
    {
        // Page numbers start at 1, so page 1 is the floor.
        if( EndText.pageToDisplay > 1 )
        {
            EndText.pageToDisplay -= 1;
        }
        counterToFlipPage = 0f;
        StopCoroutine( "AnimatePages" );
    }
}
