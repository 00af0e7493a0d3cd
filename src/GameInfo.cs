/*
 * Static game state shared across scenes: the current chapter and its ChapterEntry, the last story
 * entry and decision point, the plot flags set during play, and the achievements asset. Progress
 * and flags are kept in PlayerPrefs under keys built from the chapter number. The chapter array
 * must be supplied through CacheChapterEntryFiles before CurrentChapterEntry is read.
 * ProcessParagraph resolves conditional tags in story text against the plot flags, and the
 * remaining properties read player settings from PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameInfo
{
    private static ChapterEntry currentChapterEntry;
    private static Achievements currentAchievements;
    private static ChapterEntry[] allChapters;

    public static ChapterEntry CurrentChapterEntry
    {
        // Every read reloads from the cached chapter array by the current chapter, so a value
        // assigned through the setter is replaced on the next read.
        get
        {
            LoadChapterEntry();
            return currentChapterEntry;
        }
        set { currentChapterEntry = value; }
    }

    public static int CurrentChapter
    {
        get { return currentChapter; }
        set { currentChapter = value; }
    }

    public static Achievements Achievements
    {
        get
        {
            // Loaded on first use; loading also syncs each achievement's state with PlayerPrefs.
            if( currentAchievements == null )
            {
                LoadAchievements();
            }
            return currentAchievements;
        }
    }

    public static void ClearPlotAchievements()
    {
        // Plot flag names are passed to ClearAchievement as achievement IDs, one call per flagged
        // name.
        for( int i = 0; i < flaggedPlots.Count; i++ )
        {
            Achievements.ClearAchievement( flaggedPlots[i] );
        }
    }

    public static bool IsChapterCleared( int chapter )
    {
        return Achievements.IsAchievementCleared( "Ch" + chapter + "Done" );
    }

    public static void ResetInfo()
    {
        // Only the flag list is reset; the chapter, last entry and achievements stay as they are.
        flaggedPlots.Clear();
    }

    #region Loading and Saving progress
    private static void LoadChapterEntry()
    {
        // Chapters are 1-based: chapter 1 maps to index 0.
        currentChapterEntry = allChapters[currentChapter - 1];
    }

    public static void SaveCurrentStoryPoint( string storyPointID, int storyEntry )
    {
        // Saves id-entry under ChapterN and the flags joined by dashes under ChapterNPlotFlags.
        // Example: flags A and B build -A-B, then become A-B after the trim. Loading splits on
        // dashes, so story IDs and flag names must not contain one.
        PlayerPrefs.SetString( "Chapter" + currentChapter, storyPointID + "-" + storyEntry );
        string flagResult = string.Empty;
        int i;
        for( i = 0; i < flaggedPlots.Count; i++ )
        {
            flagResult += "-" + flaggedPlots[i];
        }
        if( i > 0 )
        {
            flagResult = flagResult.TrimStart( '-' );
        }
        PlayerPrefs.SetString( "Chapter" + currentChapter + "PlotFlags", flagResult );
    }

    public static StoryEntry LoadStoryPoint()
    {
        // Reads the part before the first dash. This uses the backing field, so
        // CurrentChapterEntry must have been read or set since the chapter changed.
        string storyPointID = PlayerPrefs.GetString( "Chapter" + currentChapter ).Split( '-' )[0];
        StoryEntry se = currentChapterEntry.GetStoryEntry( storyPointID );
        string flags = PlayerPrefs.GetString( "Chapter" + currentChapter + "PlotFlags" );
        // Flags are replaced only when something was saved; an empty saved string keeps the flags
        // already in memory.
        if( !string.IsNullOrEmpty( flags ) )
        {
            flaggedPlots = new List<string>( flags.Split( '-' ) );
        }

        if( se != null )
        {
            return se;
        }

        return null;
    }

    public static void CacheChapterEntryFiles(ChapterEntry[] chaptersToCache)
    {
        allChapters = chaptersToCache;
    }

    public static string LoadStoryEntry()
    {
        // Returns the second dash-separated part, which is the entry number written by
        // SaveCurrentStoryPoint.
        return PlayerPrefs.GetString( "Chapter" + currentChapter ).Split( '-' )[1];
    }

    private static void LoadAchievements()
    {
        currentAchievements = Resources.Load<Achievements>( "Achievements" );
        for( int i = 0; i < Achievements.AchievementList.Count; i++ )
        {
            // A stored 1 means achieved. An achievement with no key yet gets a 0 written, so later
            // reads find it.
            if( PlayerPrefs.HasKey( Achievements.AchievementList[i].AchievementID ) )
            {
                Achievements.AchievementList[i].IsAchieved = PlayerPrefs.GetInt( Achievements.AchievementList[i].AchievementID ) == 1;
            }
            else
            {
                PlayerPrefs.SetInt( Achievements.AchievementList[i].AchievementID, 0 );
            }
        }
    }
    #endregion// Loading and Saving Progress

    #region Plot Flags
    private static List<string> flaggedPlots = new List<string>();

    public static void AddPlotFlag( string name )
    {
        // Adds to the in-memory list only; unlike FlagPlot, it writes nothing to PlayerPrefs.
        if( flaggedPlots.Contains( name ) )
        {
            return;
        }
        flaggedPlots.Add( name );
    }

    public static void FlagPlot( string name )
    {
        PlayerPrefs.SetInt( name, 1 );
        AddPlotFlag( name );
    }

    public static bool IsPlotFlagged( string name )
    {
        // Needs both the in-memory entry and a stored 1, so a flag restored by LoadStoryPoint
        // reads true only if FlagPlot stored 1 under its name. Querying a flag that is not in the
        // list writes 0 under its name.
        if( flaggedPlots.Contains( name ) )
        {
            return PlayerPrefs.GetInt( name ) == 1;
        }
        PlayerPrefs.SetInt( name, 0 );
        return false;
    }

    public static void PrintCurrentFlaggedPlots()
    {
        string debugString = string.Empty;
        for( int i = 0; i < flaggedPlots.Count; i++ )
        {
            debugString += ":" + flaggedPlots[i];
        }
        Debug.Log( "Current Plot Flags" + debugString );
    }
    #endregion

    /* Get only the string part to print */
    public static string ProcessParagraph( string pharagraph )
    {
        
        // Tags have the form [key}textIfSet:textIfNotSet]. Example: 'A [Brave}hero:coward] B'
        // splits on '[' into 'A ' and 'Brave}hero:coward] B'. Splitting the second on ']' leaves
        // the body in segment 0, giving key Brave and options hero and coward. The whole tag is
        // then replaced with hero if Brave is flagged, otherwise with coward.
        if( pharagraph.Contains( "[" ) )
        {
          
            string[] splitStrings = pharagraph.Split( new char[] { '[' } );
            
            for( int i = 0; i < splitStrings.Length; i++ )
            {

                // Every segment after the first starts a tag.
                if( i > 0 )
                {
                    string[] splitKeys = splitStrings[i].Split( ']' );
                    for( int j = 0; j < splitKeys.Length; j++ )
                    {
                        // Even segments of the ']' split are tag bodies; odd ones are the plain
                        // text that follows a tag.
                        if( j % 2 == 0 )
                        {
                            string[] splitKey = splitKeys[j].Split( '}' );
                            string key = splitKey[0];
                            string[] splitString = splitKey[1].Split( ':' );
                            string removedPart = "[" + splitKeys[j] + "]";
                            // Replace swaps every copy of the same tag in the paragraph at once.
                            pharagraph = pharagraph.Replace( removedPart, GameInfo.IsPlotFlagged( key ) ? splitString[0] : splitString[1] );
                        }
                    }
                }
            }
        }
        return pharagraph;
    }


    public static float TextSpeed
    {
        get
        {
            string message = PlayerPrefs.GetString( "TextShowSpeed", "Slow" );
            switch( message )
            {
                case "VeryFast":
                    return -1.0f;
                case "Fast":
                    return 0.0f;
                case "Normal":
                    return 0.001f;
                case "Slow":
                    return 0.05f;
                default:
                    // An unrecognized stored value gets the Normal speed, while a missing key
                    // defaults to Slow.
                    return 0.001f;
            }
        }
    }

    public static bool AnimateText
    {
        // A missing key reads as 0, so animation is off until it is turned on.
        get { return PlayerPrefs.GetInt( "AnimateText" ) == 1; }
    }

    public static float MusicVolume
    {
        // Stored as a fraction from 0 to 1, defaulting to full volume.
        get { return UnityEngine.PlayerPrefs.GetFloat( "MusicVolume", 1.0f ); }
    }

    private static int currentChapter = 1;
    public static bool automaticLoad = false;
    public static StoryEntry LastStoryEntry;
    public static DecisionPoint LastDecisionPoint;
    public static int ChapterCount = 4;
}
