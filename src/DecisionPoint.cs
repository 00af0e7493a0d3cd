/*
 * Holds one branching choice in the story as an editable asset: a story prompt and a decision
 * prompt, plus a list of Decision values, each with its button text, the StoryEntry it leads to
 * and an optional plot flag. AddDecision keeps at most one decision per target entry by updating a
 * match in place. AddPlotFlagToActivate keeps the activated flag list free of duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct Decision
{
    public string ID;
    public string ChoiceText;
    public StoryEntry NextStoryEntry;
    public string PlotFlag;

    /// <summary>
    /// Sets PlotFlag to string.Empty rather than null, so a decision without a flag still has a
    /// usable string.
    /// </summary>
    public Decision( string id, string text, StoryEntry result )
    {
        ID = id;
        ChoiceText = text;
        NextStoryEntry = result;
        PlotFlag = string.Empty;
    }

    public Decision( string id, string text, StoryEntry result, string plotFlag )
    {
        ID = id;
        ChoiceText = text;
        NextStoryEntry = result;
        PlotFlag = plotFlag;
    }
}

[System.Serializable]
public class DecisionPoint : ScriptableObject
{
    [SerializeField]
    private string id;
    [SerializeField]
    private string storyPrompt;
    [SerializeField]
    private string decisionPrompt;
    [SerializeField]
    private List<Decision> decisions;
    [SerializeField]
    private List<string> plotFlagsActivated = new List<string>();

    #region Properties/Variables
    public string ID
    {
        get { return id; }
        set { id = value; }
    }

    public string StoryPrompt
    {
        get { return storyPrompt; }
        set { storyPrompt = value; }
    }

    public string DecisionPrompt
    {
        get { return decisionPrompt; }
        set { decisionPrompt = value; }
    }

    public List<Decision> Decisions
    {
        get { return decisions; }
        set { decisions = value; }
    }

    public List<string> PlotFlagActivated
    {
        get { return plotFlagsActivated; }
        set { plotFlagsActivated = value; }
    }
    #endregion
    #region Methods
    public void AddDecision( string id, string choiceText, StoryEntry result, string plotFlag = "" )
    {
        // Creates the list when it is null so the loop and the Add below can run.
        if( decisions == null )
        {
            decisions = new List<Decision>();
        }

        // Replaces the first decision that leads to the given entry, keeping its ID and plot flag;
        // otherwise appends a new one.
        for( int i = 0; i < decisions.Count; i++ )
        {
            Decision d = decisions[i];
            // Matches on the target StoryEntry, not on the id argument.
            if( d.NextStoryEntry == result )
            {
                d.NextStoryEntry = result;
                d.ChoiceText = choiceText;
                // Needed because d is a copy of the struct; without writing it back the edit would
                // be lost.
                decisions[i] = d;
                return;
            }
        }
        // A null or empty plotFlag picks the three-argument constructor, so the stored flag is
        // then string.Empty.
        decisions.Add( string.IsNullOrEmpty( plotFlag ) ? new Decision( id, choiceText, result ) : new Decision( id, choiceText, result, plotFlag ) );
    }

    public void AddPlotFlagToActivate( string name )
    {
        // The Contains check keeps each flag name in the list at most once.
        if( !plotFlagsActivated.Contains( name ) )
        {
            plotFlagsActivated.Add( name );
        }
    }
    #endregion
}
