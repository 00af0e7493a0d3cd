/*
 * Shows one choice and passes it to the OnDecisionMade delegate when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class DecisionButton : MonoBehaviour
{
    public TextMeshProUGUI DecisionText;
    public DecisionMade OnDecisionMade;

    private Decision decision;

    private Button button;

    public void Init(Decision newDecision)
    {
        button = GetComponent<Button>();
        decision = newDecision;

        DecisionText.SetText(GameInfo.ProcessParagraph(decision.ChoiceText));
        this.gameObject.SetActive(true);

        // A choice with no plot flag is always clickable; a flagged choice becomes clickable only
        // after its flag is set.
        button.interactable = string.IsNullOrEmpty(decision.PlotFlag) || GameInfo.IsPlotFlagged(newDecision.PlotFlag);
    }

    public void OnClick()
    {
        OnDecisionMade(this.decision);
    }
}
