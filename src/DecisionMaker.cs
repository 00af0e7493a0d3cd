/*
 * Presents a decision point as a prompt with one pooled button per choice. When a choice is made
 * it hides itself and sends the choice's next entry to StoryReader.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine.UI;

public class DecisionMaker : MonoBehaviour
{
    public StoryReader StoryReader;

    public TextMeshProUGUI DecisionText;
    public TextMeshProUGUI DecisionPrompt;
    public DecisionButton decisionTemplate;
    public Transform DecisionContainer;
    private List<DecisionButton> decisionButtons = new List<DecisionButton>();

    public void Awake()
    {
        DecisionContainer = decisionTemplate.transform.parent;

        // The sound mode name is built from "Chapter" plus the current number, so a chapter with
        // no matching SoundMode member makes Enum.Parse throw.
        SoundManager.Instance.PlayMusic(GameInfo.CurrentChapterEntry.GetMusicToPlay(),(SoundMode)Enum.Parse(typeof(SoundMode), "Chapter" + GameInfo.CurrentChapter));
    }

    public void LoadDecision(DecisionPoint decisionPoint)
    {
        // A point with no story prompt passes straight through to its first choice's next entry,
        // shows nothing, and is not stored as LastDecisionPoint.
        if (string.IsNullOrEmpty(decisionPoint.StoryPrompt))
        {
            StoryReader.LoadStoryEntry(decisionPoint.Decisions[0].NextStoryEntry, 0);
            return;
        }

        this.gameObject.SetActive(true);
        DecisionText.SetText(GameInfo.ProcessParagraph(decisionPoint.StoryPrompt));
        DecisionPrompt.SetText(GameInfo.ProcessParagraph(decisionPoint.DecisionPrompt));

        int i = 0;
        for (; i < decisionPoint.Decisions.Count; i++)
        {
            if (decisionButtons.Count <= i)
            {
                DecisionButton decButton = Instantiate<DecisionButton>(decisionTemplate, DecisionContainer);
                decButton.OnDecisionMade += DecisionMade;
                decisionButtons.Add(decButton);
            }
            decisionButtons[i].Init(decisionPoint.Decisions[i]);
        }

        // Continues from the last used index to hide leftover buttons; with 4 pooled buttons and 2
        // choices, buttons 2 and 3 are hidden.
        for(; i < decisionButtons.Count; i ++)
        {
            decisionButtons[i].gameObject.SetActive(false);
        }

        GameInfo.LastDecisionPoint = decisionPoint;
    }

    public void DecisionMade(Decision decision)
    {
        this.gameObject.SetActive(false);
        StoryReader.LoadStoryEntry(decision.NextStoryEntry, 0);
    }
}
