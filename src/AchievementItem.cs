/*
 * Renders one achievement as a clickable list entry whose click toggles its description panel.
 * Init adds the click listener and Deactivate removes it, so a pooled entry can be reused without
 * stacking listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class AchievementItem : MonoBehaviour
{
    public TextMeshProUGUI Name;
    public TextMeshProUGUI Description;

    public void Init(Achievement achievement)
    {
        Name.SetText(achievement.AchievementName);
        Description.SetText(achievement.Description);
        if (achievement.IsAchieved)
        {
            Name.color = Color.yellow;
        }
        GetComponent<Button>().onClick.AddListener(ToggleDescription);
        gameObject.SetActive(true);
    }

    public void ToggleDescription()
    {
        Description.transform.parent.gameObject.SetActive(!Description.transform.parent.gameObject.activeSelf);
    }

    public void Deactivate()
    {
        GetComponent<Button>().onClick.RemoveListener(ToggleDescription);
        gameObject.SetActive(false);
        // Resets the achieved tint so a reused entry for an unachieved item shows white.
        Name.color = Color.white;
    }
}
