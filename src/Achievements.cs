/*
 * Holds the achievement table as a ScriptableObject asset and keeps each entry's IsAchieved flag
 * in step with PlayerPrefs and, when the player is signed in, with Google Play Games. Clearing
 * sets the flag, stores 1 under the ID and reports full progress. The cleared check reads
 * PlayerPrefs and reapplies the clear, and syncing pulls unlocked Google achievements down and
 * pushes locally achieved ones up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

[System.Serializable]
public class Achievement
{
    public bool IsAchieved;
    public string AchievementID = string.Empty;
    public string AchievementName = string.Empty;
    public string GoogleAchievementID = string.Empty;
    public string Description = string.Empty;
}

[System.Serializable]
[CreateAssetMenu]
public class Achievements : ScriptableObject
{
    public List<Achievement> AchievementList = new List<Achievement>();

    /// <summary>
    /// Every entry with this ID is cleared, not just the first; an unknown ID changes nothing and
    /// stores nothing.
    /// </summary>
    public void ClearAchievement(string id)
    {
        for (int i = 0; i < AchievementList.Count; i++)
        {
            if (AchievementList[i].AchievementID.Equals(id))
            {
                AchievementList[i].IsAchieved = true;
                PlayerPrefs.SetInt(id, 1);
                if (Social.localUser.authenticated)
                {
                    Social.ReportProgress(AchievementList[i].GoogleAchievementID, 100, (bool success) =>
                    {
                        if (!success)
                            Debug.LogError("Achievement not logged into account. Probably not logged in");
                    });
                }
            }
        }
    }

    public bool IsAchievementCleared(string achievementID)
    {
        // GetInt returns 0 for a missing key, so unknown IDs count as not cleared; a stored 1 also
        // reruns ClearAchievement to set IsAchieved and report progress again.
        bool cleared = PlayerPrefs.GetInt(achievementID) == 1;
        if(cleared) ClearAchievement(achievementID);

        return cleared;
    }

    private void CheckGoogleAchievements()
    {
        for (int i = 0; i < AchievementList.Count; i++)
        {
            Achievement achiev = AchievementList[i];
            GooglePlayGames.BasicApi.Achievement achievement = PlayGamesPlatform.Instance.GetAchievement(achiev.GoogleAchievementID);
            // A null result is handled the same as a locked achievement.
            if (achievement != null && achievement.IsUnlocked)
            {
                AchievementList[i].IsAchieved = true;
                PlayerPrefs.SetInt(achiev.AchievementID, 1);
            }
            else if (achiev.IsAchieved)
            {
                Social.ReportProgress(achiev.GoogleAchievementID, 100, (bool success) =>
                {
                    if (!success)
                        Debug.LogError("Achievement not logged into account. Probably not logged in");
                });
            }
        }
    }

    public void SyncGoogleAchievements()
    {
        if (Social.localUser.authenticated)
        {
            CheckGoogleAchievements();
        }
    }
}
