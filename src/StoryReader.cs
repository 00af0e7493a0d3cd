using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Shows a story entry's paragraphs one at a time and saves the point reached. After the last one
/// it hands the entry's decision point to DecisionMaker, or ends the run when it has no decisions.
/// </summary>
public class StoryReader : MonoBehaviour
{
    public DecisionMaker DecisionMaker;
    public TextMeshProUGUI StoryText;
    public Button ContinueButton;

    private StoryEntry currentEntry;
    private int currentPharagraph;
    private string pharagraphText;

    private void Start()
    {
        ContinueButton.onClick.AddListener( ShowNextPharagraph );

        // Replaying from the end screen returns to the last choice shown.
        if( GameInfo.LastDecisionPoint != null )
        {
            ContinueButton.gameObject.SetActive( false );
            DecisionMaker.LoadDecision( GameInfo.LastDecisionPoint );
            return;
        }

        StoryEntry savedEntry = GameInfo.LoadStoryPoint();
        if( savedEntry != null )
        {
            LoadStoryEntry( savedEntry, int.Parse( GameInfo.LoadStoryEntry() ) );
        }
        else
        {
            LoadStoryEntry( GameInfo.CurrentChapterEntry.StartStoryEntry, 0 );
        }
    }

    public void LoadStoryEntry( StoryEntry entry, int pharagraph )
    {
        currentEntry = entry;
        currentPharagraph = pharagraph;
        ContinueButton.gameObject.SetActive( true );
        ShowPharagraph();
    }

    private void ShowPharagraph()
    {
        // Endings are not saved, so loading after a game over returns to the last place read
        // before it.
        if( HasDecisions( currentEntry.DecisionPoint ) )
        {
            GameInfo.SaveCurrentStoryPoint( currentEntry.ID, currentPharagraph );
        }

        pharagraphText = GameInfo.ProcessParagraph( currentEntry.GetPharagraph( currentPharagraph ) );
        StopCoroutine( "AnimatePharagraph" );
        // A negative speed shows the paragraph at once.
        if( GameInfo.AnimateText && GameInfo.TextSpeed >= 0f )
        {
            StartCoroutine( "AnimatePharagraph" );
        }
        else
        {
            StoryText.SetText( pharagraphText );
        }
    }

    IEnumerator AnimatePharagraph()
    {
        for( int i = 1; i <= pharagraphText.Length; i++ )
        {
            StoryText.SetText( pharagraphText.Substring( 0, i ) );
            yield return new WaitForSeconds( GameInfo.TextSpeed );
        }
    }

    private void ShowNextPharagraph()
    {
        currentPharagraph++;
        if( currentPharagraph < currentEntry.PharagraphCount )
        {
            ShowPharagraph();
            return;
        }

        DecisionPoint decisionPoint = currentEntry.DecisionPoint;
        for( int i = 0; i < decisionPoint.PlotFlagActivated.Count; i++ )
        {
            GameInfo.FlagPlot( decisionPoint.PlotFlagActivated[i] );
        }

        ContinueButton.gameObject.SetActive( false );
        if( HasDecisions( decisionPoint ) )
        {
            DecisionMaker.LoadDecision( decisionPoint );
            return;
        }

        GameInfo.LastStoryEntry = currentEntry;
        SceneManager.LoadSceneAsync( currentEntry.ID.Contains( "GameOver" ) ? "GameOverScene" : "ChapterEndScene" );
    }

    private static bool HasDecisions( DecisionPoint decisionPoint )
    {
        return decisionPoint.Decisions != null && decisionPoint.Decisions.Count > 0;
    }
}
