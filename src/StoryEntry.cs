/*
 * Story text asset: an ID, an ordered list of paragraphs, and a link to the DecisionPoint that
 * follows them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StoryEntry : ScriptableObject
{
    #region Variables
    [SerializeField]
    private string id;

    [SerializeField]
    public DecisionPoint DecisionPoint;

    [SerializeField]
    private List<string> pharagraphs = new List<string>();
    #endregion

    #region Properties
    public List<string> Pharagraphs
    {
        get { return pharagraphs; }
        set { pharagraphs = value; }
    }

    public int PharagraphCount
    {
        get { return pharagraphs.Count; }
    }

    public string ID
    {
        get { return id; }
        set { id = value; }
    }
    #endregion

    #region Methods
    public string GetPharagraph( int index )
    {
        // An index at or past the count returns an empty string instead of throwing.
        if( index >= pharagraphs.Count )
        {
            return string.Empty;
        }
        return pharagraphs[index];
    }
    #endregion
}
