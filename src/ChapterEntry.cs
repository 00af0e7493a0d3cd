/*
 * Describes one chapter as an asset: its title, artwork, music and story entries, plus the entry
 * where reading starts. Entries are found by a linear ID search, added without duplicates, and
 * scanned to collect the plot flags their decision points set.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[CreateAssetMenu]
public class ChapterEntry : ScriptableObject
{
    [SerializeField]
    private StoryEntry startingEntry;

    public string ChapterTitle;
    public Sprite ChapterCover;
    public Sprite ChapterImage;
    public AudioClip[] Music;
    public AudioClip EndMusic;
    public AudioClip GameOverMusic;

    [SerializeField]
    private List<StoryEntry> storyEntries = new List<StoryEntry>();

    public StoryEntry StartStoryEntry { get { return startingEntry; } }
    public List<StoryEntry> StoryEntries { get { return storyEntries; } }

    public StoryEntry GetStoryEntry(string id)
    {
        for (int i = 0; i < storyEntries.Count; i++)
        {
            // The first entry with a matching ID wins, so a duplicate ID hides any later entry.
            if (storyEntries[i].ID.Equals(id))
            {
                return storyEntries[i];
            }
        }

        return null;
    }

    public void AddStoryEntry(StoryEntry newStoryEntry)
    {
        if (storyEntries.Contains(newStoryEntry))
            return;

        storyEntries.Add(newStoryEntry);
    }

    public List<string> GetAllPlotFlags()
    {
        List<string> plotFlags = new List<string>();
        for (int i = 0; i < storyEntries.Count; i++)
        {
            // Flags are not deduplicated, so a flag set by two entries appears twice.
            plotFlags.AddRange(storyEntries[i].DecisionPoint.PlotFlagActivated.ToArray());
        }

        return plotFlags;
    }

    public AudioClip GetMusicToPlay()
    {
        // Integer Random.Range excludes the upper bound, so the index runs from 0 to Length-1; an
        // empty Music array makes the index out of range.
        return Music[Random.Range(0, Music.Length)];
    }
}
