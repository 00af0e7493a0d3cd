/*
 * Switches the achievements screen between a row of chapter buttons and a list of one chapter's
 * achievements. Chapter buttons fill a pool of AchievementItem views and then show the list, while
 * the choose-chapter button deactivates every pooled view and returns to the chapter row. The
 * secret button appears only once the Ch4Done achievement is recorded as cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class AchievementScreen : MonoBehaviour
{
    public AchievementItem AchievementPrefab;
    public Transform AchievementContainer;
    public Button MainMenuButton;
    public Button SecretButton;
    public Button ChooseChapterButton;
    public List<Button> ChapterButtons;
    private List<AchievementItem> achievementItems = new List<AchievementItem>();

    private void Start()
    {
        for(int i = 0; i < ChapterButtons.Count; i++)
        {
            // Copied on each iteration so each lambda captures its own chapter number (button 0
            // loads chapter 1) rather than the shared loop variable.
            int chapter = i + 1;
            ChapterButtons[i].onClick.AddListener(() => {
                LoadChapterAchievements(chapter);
            });
        }
        ChooseChapterButton.onClick.AddListener(ShowChapterSelection);
        ShowChapterSelection();

        SecretButton.gameObject.SetActive(GameInfo.Achievements.IsAchievementCleared("Ch4Done"));
    }

    private void LoadChapterAchievements(int ch)
    {
        List<Achievement> achievements = GameInfo.Achievements.AchievementList;
        for (int i = 0; i < achievements.Count; i++)
        {
            // Selection is by substring on the ID, so "Ch1" also matches any ID that contains
            // "Ch10" or "Ch11".
            if (!achievements[i].AchievementID.Contains("Ch" + ch))
                continue;

            AchievementItem achievementItem = null;
            // An existing pooled view is reused when the index in the full achievement list falls
            // inside the pool; otherwise a new view is created and appended.
            if (i < achievementItems.Count)
            {
                achievementItem = achievementItems[i];
            }
            else
            {
                achievementItem = GameObject.Instantiate<AchievementItem>(AchievementPrefab, AchievementContainer);
                achievementItems.Add(achievementItem);
            }
            achievementItem.Init(achievements[i]);
        }

        ShowAchievements();
    }

    private void ShowChapterSelection()
    {
        for (int i = 0; i < achievementItems.Count; i++)
        {
            achievementItems[i].Deactivate();
        }
        ChooseChapterButton.gameObject.SetActive(false);
        AchievementContainer.gameObject.SetActive(false);
        for (int i = 0; i < ChapterButtons.Count; i++)
        {
            ChapterButtons[i].gameObject.SetActive(true);
        }
    }

    private void ShowAchievements()
    {
        ChooseChapterButton.gameObject.SetActive(true);
        AchievementContainer.gameObject.SetActive(true);

        for (int i = 0; i < ChapterButtons.Count; i++)
        {
            ChapterButtons[i].gameObject.SetActive(false);
        }
    }
}
