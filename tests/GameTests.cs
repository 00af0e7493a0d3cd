/*
 * xUnit tests drive the whole game through its text front end: the constructor gives each test a
 * fresh prefs file and a Play Games device account, then each test builds a Game, feeds it clicks
 * by label and checks the screen text that Do and Screen return. Play signs in and continues to
 * the main menu before the test's own clicks, and Click fails the test as soon as a label matches
 * nothing. Parallel runs are off for the assembly because the tests set static state such as
 * PlayerPrefs.FilePath and PlayGamesPlatform.DeviceAccount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test starts the game as the host does, with PlayerPrefs and Play Games account of its own.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Routes are label sequences given after Play's sign-in: the two mill routes differ only in
    /// the lantern choice, and ToTheEnding continues from the lantern route through the trapdoor to
    /// the chapter end.
    /// </summary>
    private static readonly string[] ToTheMillInTheDark = { "Chapter1", "Next", "Next", "Go in the dark", "Next" };
    private static readonly string[] ToTheMillWithTheLantern = { "Chapter1", "Next", "Next", "Take the lantern", "Next" };
    private static readonly string[] ToTheEnding = { "Next", "Open the trapdoor", "Next", "Next", "Next", "Next", "Next", "Next" };

    public GameTests()
    {
        // CreateTempSubdirectory makes a new directory on each call, so stored flags, options and
        // reading positions never carry over from another test.
        PlayerPrefs.FilePath = Path.Combine( Directory.CreateTempSubdirectory().FullName, "prefs.txt" );
        // The account the platform signs in with; a test that sets it to "none" expects sign-in to
        // fail.
        PlayGamesPlatform.DeviceAccount = "player";
        GameInfo.ResetInfo();
    }

    private static Game Click( Game game, params string[] clicks )
    {
        foreach( string click in clicks )
        {
            // Do returns the screen after the click; when a label matches nothing that text
            // contains "Nothing to click", so the test stops at the bad click instead of a later
            // assertion.
            Assert.DoesNotContain( "Nothing to click", game.Do( click ) );
        }
        return game;
    }

    // Signs in and continues to the main menu first.
    private static Game Play( params string[] clicks )
    {
        return Click( new Game(), new[] { "SignIn", "Continue" }.Concat( clicks ).ToArray() );
    }

    private static AudioSource Music
    {
        // Dereferences SoundManager.Instance, so read it only after a Game has been built.
        get { return SoundManager.Instance.Source; }
    }

    [Fact]
    public void SignInLeadsToTheMenuAndIsSkippedWhenAlreadySignedIn()
    {
        Game game = new Game();
        Assert.Contains( "[SignIn]", game.Screen() );
        Assert.Contains( "Signed in.\n[Continue]", game.Do( "SignIn" ) );
        Assert.StartsWith( "== MainScene", game.Do( "Continue" ) );
        // Loading PreScene again while signed in must skip the login; Run lets the queued load
        // happen before the screen is read.
        SceneManager.LoadSceneAsync( "PreScene" );
        game.Run( 1f );
        Assert.StartsWith( "== MainScene", game.Screen() );
    }

    [Fact]
    public void FailedSignInSaysSoAndShowsTheLoginAgain()
    {
        PlayGamesPlatform.DeviceAccount = "none";
        string screen = new Game().Do( "SignIn" );
        Assert.Contains( "Sign-in failed. Try again.\n[SignIn]", screen );
        // After a failure the login's prompt is gone, leaving only the failure line and the
        // button.
        Assert.DoesNotContain( "Sign in with", screen );
    }

    [Fact]
    public void MenuShowsThePortraitPanelAndItsButtonsWork()
    {
        Game game = Play();
        Assert.DoesNotContain( "landscape", game.Screen() );
        Assert.StartsWith( "== OptionsScene", game.Do( "Options" ) );
        Assert.StartsWith( "== AchievementsScene", Click( game, "Back" ).Do( "Achievements" ) );
        // Output is captured because the stub's OpenURL only prints the URL.
        StringWriter output = new StringWriter();
        Console.SetOut( output );
        Click( game, "MainMenu", "URL", "Quit" );
        Assert.Contains( "Open in the browser: http://books-author.example/sellingbooks.php", output.ToString() );
        Assert.True( game.Quit );
    }

    [Fact]
    public void AChapterOpensOnlyOnceThePreviousIsCleared()
    {
        Game game = Play();
        // A chapter whose predecessor is not done is listed as blocked, and clicking it stays on
        // the main menu.
        Assert.Contains( "[Chapter2] <blocked>", game.Screen() );
        Assert.StartsWith( "== MainScene", game.Do( "Chapter2" ) );
        // The flag is set directly; leaving the menu by Options and Back rebuilds it, and Chapter2
        // then shows open.
        PlayerPrefs.SetInt( "Ch1Done", 1 );
        Assert.Contains( "[Chapter2]\n", Click( game, "Options" ).Do( "Back" ) );
        Assert.StartsWith( "== StoryScene\nAt dawn", game.Do( "Chapter2" ) );
    }

    [Fact]
    public void ReaderShowsParagraphsOneByOneAndResumesWhereItWasLeft()
    {
        Game game = Play( "Chapter1" );
        Assert.Contains( "A letter waits", game.Screen() );
        Assert.Contains( "It asks you", game.Do( "Next" ) );
        // Leaving through the main menu and opening chapter 1 again resumes at the second
        // paragraph, not the first.
        Assert.Contains( "It asks you", Click( game, "MainMenu" ).Do( "Chapter1" ) );
    }

    [Fact]
    public void AnimatedTextAppearsAtTheChosenSpeed()
    {
        PlayerPrefs.SetInt( "AnimateText", 1 );
        Game game = Play( "Chapter1" );
        Assert.Contains( "A letter", game.Screen() );
        Assert.DoesNotContain( "black wax.", game.Screen() );
        // At the default speed the first paragraph is still incomplete; after the wait it is shown
        // in full.
        Assert.Contains( "sealed with black wax.", game.Do( "wait 3" ) );
        // A speed change mid-chapter takes effect with the next paragraph, which then appears
        // whole in the screen that Next returns.
        PlayerPrefs.SetString( "TextShowSpeed", "VeryFast" );
        Assert.Contains( "It asks you to come to the old mill before midnight.", game.Do( "Next" ) );
    }

    [Fact]
    public void ChoiceGatedByAFlagStaysClosedWithoutIt()
    {
        Game game = Play( ToTheMillInTheDark );
        Assert.Contains( "You can see nothing inside. Somewhere above, a board creaks.", game.Screen() );
        // A choice whose flag is missing is shown in parentheses instead of brackets, so it cannot
        // be clicked.
        Assert.Contains( "Where do you look?\n(Open the trapdoor)\n[Climb the stairs]", game.Do( "Next" ) );
    }

    [Fact]
    public void ChapterEndShowsTheEndingByPagesWithItsMusicAndAchievements()
    {
        Game game = Play( ToTheMillWithTheLantern );
        Assert.Contains( "Your light falls on a trapdoor inside. Water rushes below it.", game.Screen() );
        string screen = Click( game, ToTheEnding ).Screen();
        Assert.StartsWith( "== ChapterEndScene\nChapter 1 Completed\nBeneath the trapdoor", screen );
        // The ending spans two pages: the page turns by itself after a wait, PreviousPage goes
        // back, and the page then stays at 1 through a further wait.
        Assert.Contains( "(page 1 of 2)", screen );
        Assert.DoesNotContain( "[Secret]", screen );
        Assert.Contains( "(page 2 of 2)", game.Do( "wait 3" ) );
        Assert.Contains( "(page 1 of 2)", game.Do( "PreviousPage" ) );
        Assert.Contains( "(page 1 of 2)", game.Do( "wait 4" ) );
        Assert.Equal( "ChapterEnd", Music.clip.name );
        // Reaching this end sets the done, ending and lantern flags in PlayerPrefs and unlocks the
        // done achievement on the platform.
        Assert.All( new[] { "Ch1Done", "Ch1End", "Ch1Lantern" }, id => Assert.Equal( 1, PlayerPrefs.GetInt( id ) ) );
        Assert.True( PlayGamesPlatform.Instance.GetAchievement( "achievement_ch1done" ).IsUnlocked );
    }

    [Fact]
    public void GameOverReplaysTheLastChoiceOrLoadsTheLastPlaceRead()
    {
        string[] toTheGameOver = { "Next", "Climb the stairs", "Next" };
        Game game = Play( ToTheMillInTheDark.Concat( toTheGameOver ).ToArray() );
        // A plain wait after the fatal choice is enough for the game over scene to appear.
        Assert.StartsWith( "== GameOverScene\nThe third stair gives way", game.Do( "wait" ) );
        Assert.Equal( "GameOver", Music.clip.name );
        // Replay returns to the last decision, Load to the last place read before it, and after
        // another game over the main menu's chapter button also resumes there.
        Assert.Contains( "Where do you look?", game.Do( "Replay" ) );
        Assert.Contains( "The mill door stands open.", Click( game, "Climb the stairs", "Next" ).Do( "Load" ) );
        Click( game, toTheGameOver.Append( "MainMenu" ).ToArray() );
        Assert.Contains( "The mill door stands open.", game.Do( "Chapter1" ) );
    }

    [Fact]
    public void PerfectEndIsHistoricOnlyWithoutItsBlockingFlag()
    {
        // Marks chapters 1 to 3 done so that Chapter3 and Chapter4 are open.
        Array.ForEach( new[] { "Ch1Done", "Ch2Done", "Ch3Done" }, id => PlayerPrefs.SetInt( id, 1 ) );
        Game game = Play( "Chapter3", "Next", "Wade across for him", "Next", "MainMenu", "Chapter4", "Next", "Walk past him", "Next", "Next" );
        // Both chapters are played to their end, but only chapter 3 is recorded as historic.
        Assert.Equal( 1, PlayerPrefs.GetInt( "HistoricCh3" ) );
        Assert.Equal( 0, PlayerPrefs.GetInt( "HistoricCh4" ) );
        Assert.Contains( "[Secret]", game.Screen() );
    }

    [Fact]
    public void AchievementsScreenListsAChaptersAchievementsWithTheirDescriptions()
    {
        PlayerPrefs.SetInt( "Ch1End", 1 );
        Game game = Play( "Achievements" );
        Assert.DoesNotContain( "[Secret]", game.Screen() );
        // Ch1End, set before the game started, puts the star on the achievement it earns.
        Assert.Contains( "[The Letter Answered]\n[Light in the Dark]\n[*Below the Mill]\n[Rotten Stairs]\n", game.Do( "Chapter1" ) );
        // Clicking an achievement toggles its description: the first click shows it, the second
        // hides it.
        Assert.Contains( "[Rotten Stairs]\nTrust the old stairs.", game.Do( "Rotten Stairs" ) );
        Assert.DoesNotContain( "Trust the old stairs.", game.Do( "Rotten Stairs" ) );
        Assert.Contains( "[Chapter2]", game.Do( "ChooseChapter" ) );
        PlayerPrefs.SetInt( "Ch4Done", 1 );
        Assert.Contains( "[Secret]", Click( game, "MainMenu" ).Do( "Achievements" ) );
    }

    [Fact]
    public void OptionsAreStoredAndShownAgainInTheNextRun()
    {
        Game game = Play( "Options" );
        // "(dim)" marks the speeds not chosen; Normal starts chosen, and picking Fast dims Slow
        // and Normal and leaves Fast plain.
        Assert.Contains( "[Slow]\n[Normal] (dim)", game.Screen() );
        Assert.Contains( "[Slow] (dim)\n[Normal] (dim)\n[Fast]\n", game.Do( "Fast" ) );
        Click( game, "ScrollText on", "Volume 40" );
        Assert.Equal( 0.4f, Music.volume );
        // A second Play builds a new Game on the same prefs file, and the options screen reads the
        // stored values back.
        Assert.Contains( "[Fast]\n[VeryFast] (dim)\nScrollText: on\nVolume: 40\n40\n", Play( "Options" ).Screen() );
    }

    [Fact]
    public void VolumeInputIgnoresTextAndClampsTo100()
    {
        // The non-numeric input is ignored, so the volume stays at 40.
        Game game = Play( "Options", "Volume 40", "VolumeInput loud" );
        Assert.Equal( 0.4f, GameInfo.MusicVolume );
        // 150 is clamped to 100, and the input field is rewritten to "100".
        Assert.Contains( "Volume: 100\n100\nVolumeInput: \"100\"", game.Do( "VolumeInput 150" ) );
        Assert.Equal( 1f, GameInfo.MusicVolume );
        Assert.True( Music.isPlaying );
    }

    [Fact]
    public void OneMusicPlayerCrossFadesToEachModesClip()
    {
        Game game = Play( "Chapter1" );
        Assert.Equal( "MainMenuTheme", Music.clip.name );
        // Right after Chapter1 the menu theme still plays at a volume partway down; after four
        // seconds the chapter's clip has taken over at full volume.
        Assert.InRange( Music.volume, 0.4f, 0.6f );
        game.Run( 4f );
        Assert.StartsWith( "Ch1", Music.clip.name );
        Assert.Equal( 1f, Music.volume );
        Click( game, "MainMenu" ).Run( 4f );
        Assert.Equal( "MainMenuTheme", Music.clip.name );
    }

    [Fact]
    public void SignInTakesTheAccountsUnlocksAndPushesUpLocalOnes()
    {
        // Before any Game exists, chapter 1's achievement is unlocked on the account and
        // Ch1GameOver is set only locally; signing in then opens Chapter2 from the account's
        // unlock and reports the local one to the account.
        PlayGamesPlatform.InitializeInstance( null );
        PlayGamesPlatform.Activate().Authenticate( success => { } );
        Social.ReportProgress( "achievement_ch1done", 100, success => { } );
        PlayerPrefs.SetInt( "Ch1GameOver", 1 );
        Assert.Contains( "[Chapter2]\n", Play().Screen() );
        Assert.True( PlayGamesPlatform.Instance.GetAchievement( "achievement_ch1gameover" ).IsUnlocked );
    }

    [Fact]
    public void StoryModelFindsEntriesReplacesDecisionsAndListsFlags()
    {
        ChapterEntry chapter = new ChapterEntry();
        StoryEntry entry = new StoryEntry { ID = "Start", DecisionPoint = new DecisionPoint(), Pharagraphs = new List<string> { "One" } };
        StoryEntry next = new StoryEntry { ID = "Next" };
        chapter.AddStoryEntry( entry );
        // Adding the same entry twice keeps one copy.
        chapter.AddStoryEntry( entry );
        Assert.Same( entry, Assert.Single( chapter.StoryEntries ) );
        Assert.Same( entry, chapter.GetStoryEntry( "Start" ) );
        Assert.Null( chapter.GetStoryEntry( "Other" ) );
        entry.DecisionPoint.AddDecision( "a", "Go", next, "Flag" );
        // A second decision to the same target leaves one decision that keeps the first ID and
        // flag but takes the new choice text.
        entry.DecisionPoint.AddDecision( "b", "Go on", next );
        Decision decision = Assert.Single( entry.DecisionPoint.Decisions );
        Assert.Equal( ("a", "Go on", "Flag"), (decision.ID, decision.ChoiceText, decision.PlotFlag) );
        entry.DecisionPoint.AddPlotFlagToActivate( "Lit" );
        // Adding the same flag twice lists it once.
        entry.DecisionPoint.AddPlotFlagToActivate( "Lit" );
        Assert.Equal( new[] { "Lit" }, chapter.GetAllPlotFlags() );
        // A paragraph index past the end gives an empty string.
        Assert.Equal( ("One", ""), (entry.GetPharagraph( 0 ), entry.GetPharagraph( 1 )) );
    }
}
