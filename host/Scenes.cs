/*
 * Builds each scene's objects in code. Register maps every scene name to a builder, and a builder
 * makes root objects, adds the game's scripts and fills the fields they read, directly where they
 * are public and through reflection where they are private. Buttons that only change scene carry a
 * SceneLoader with the target name, and other clicks are stored as persistent listeners. Objects
 * made inactive, such as screens, templates and hidden labels, stay out of what Game prints and
 * clicks. The two end scenes share one builder that differs only by a flag.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code in place of Unity's scene files: the objects and inspector
/// fields that the scripts read, and the clicks that the inspector wires.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One clip is shared by every scene's Music object; it is created in Register, before any
    /// builder can run.
    /// </summary>
    private static AudioClip menuMusic;

    public static void Register()
    {
        menuMusic = new AudioClip { name = "MainMenuTheme" };
        Engine.Register( "PreScene", PreScene );
        Engine.Register( "MainScene", MainScene );
        Engine.Register( "OptionsScene", OptionsScene );
        Engine.Register( "AchievementsScene", AchievementsScene );
        Engine.Register( "StoryScene", StoryScene );
        // Both end scenes use EndScene, and each lambda fixes its flag.
        Engine.Register( "ChapterEndScene", () => EndScene( true ) );
        Engine.Register( "GameOverScene", () => EndScene( false ) );
    }

    /// <summary>
    /// The parent is set before SetActive, and false keeps the object and its subtree out of Game's
    /// console walk.
    /// </summary>
    private static GameObject Make( string name, GameObject parent, bool active = true )
    {
        GameObject gameObject = new GameObject( name );
        if( parent != null )
        {
            gameObject.transform.parent = parent.transform;
        }
        gameObject.SetActive( active );
        return gameObject;
    }

    /// <summary>
    /// With the default empty text, Game.Screen prints nothing for the label until it is set.
    /// </summary>
    private static TextMeshProUGUI Text( string name, GameObject parent, string text = "" )
    {
        TextMeshProUGUI label = Make( name, parent ).AddComponent<TextMeshProUGUI>();
        label.SetText( text );
        return label;
    }

    private static Button MakeButton( string name, GameObject parent, bool active = true )
    {
        return Make( name, parent, active ).AddComponent<Button>();
    }

    private static Button SceneButton( string name, GameObject parent, string scene, bool active = true )
    {
        // The SceneLoader holds only the target name; no click listener is added here.
        Button button = MakeButton( name, parent, active );
        button.gameObject.AddComponent<SceneLoader>().SceneNameToLoad = scene;
        return button;
    }

    // Sets a script's private serialized field, as the inspector does.
    private static void Inspector( object script, string field, object value )
    {
        // Only non-public instance fields are searched, and private ones of a base class are not
        // found; an unknown name makes GetField give null, so the call throws.
        script.GetType().GetField( field, BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( script, value );
    }

    private static GameObject Screen( string name, string text, bool active = false )
    {
        GameObject screen = Make( name, null, active );
        Text( "Text", screen, text );
        return screen;
    }

    private static void Music()
    {
        GameObject music = Make( "Music", null );
        music.AddComponent<AudioSource>().clip = menuMusic;
        // The scene's music plays on awake, as Unity's AudioSource does by default.
        music.GetComponent<AudioSource>().Play();
        music.AddComponent<SoundManager>();
    }

    private static void PreScene()
    {
        Music();
        // FirstTimeRun comes first; the Continue button wired below calls its LoadGame, which
        // opens MainScene.
        FirstTimeRun firstTimeRun = Make( "FirstTimeRun", null ).AddComponent<FirstTimeRun>();
        GameObject login = Make( "LoginScreen", null );
        SignInto signInto = login.AddComponent<SignInto>();
        // SignInto's private fields are filled by name, so these strings must match its
        // declarations exactly.
        Inspector( signInto, "Label", Text( "Label", login, "Sign in with Google Play Games to keep your achievements." ).gameObject );
        GameObject failed = Text( "FailedLabel", login, "Sign-in failed. Try again." ).gameObject;
        failed.SetActive( false );
        Inspector( signInto, "FailedLabel", failed );
        Inspector( signInto, "loginButton", MakeButton( "SignIn", login ) );
        // Screen's default leaves this inactive, as with Authenticating and LoadingScreen, while
        // LoginScreen is built active by Make.
        GameObject success = Screen( "SuccessInLoginScreen", "Signed in." );
        MakeButton( "Continue", success ).onClick.AddPersistentListener( firstTimeRun.LoadGame );
        // CheckForSignIn receives all four screens: the active login screen and the three inactive
        // ones.
        CheckForSignIn check = Make( "CheckForSignIn", null ).AddComponent<CheckForSignIn>();
        Inspector( check, "LoginScreen", login );
        Inspector( check, "Authenticating", Screen( "Authenticating", "Signing in..." ) );
        Inspector( check, "SuccessInLoginScreen", success );
        Inspector( check, "LoadingScreen", Screen( "LoadingScreen", "Loading..." ) );
    }

    private static void MainScene()
    {
        Music();
        GameObject menu = Make( "Menu", null );
        // Every menu button sits under PortraitPanel, so none can be seen or clicked while that
        // panel is inactive; LandscapePanel is a plain text that prints while it is active.
        CheckForAspectRatio aspectRatio = menu.AddComponent<CheckForAspectRatio>();
        aspectRatio.LandscapePanel = Text( "LandscapePanel", menu, "(landscape layout)" ).gameObject;
        aspectRatio.PortraitPanel = Make( "PortraitPanel", menu );
        // Chapters run from 1 to ChapterCount, giving the buttons Chapter1, Chapter2 and so on,
        // each holding its number and a Blocked image child.
        for( int chapter = 1; chapter <= GameInfo.ChapterCount; chapter++ )
        {
            ChapterLoader loader = MakeButton( "Chapter" + chapter, aspectRatio.PortraitPanel ).gameObject.AddComponent<ChapterLoader>();
            loader.Chapter = chapter;
            loader.Blocked = Make( "Blocked", loader.gameObject ).AddComponent<Image>();
        }
        SceneButton( "Achievements", aspectRatio.PortraitPanel, "AchievementsScene" );
        SceneButton( "Options", aspectRatio.PortraitPanel, "OptionsScene" );
        SceneButton( "URL", aspectRatio.PortraitPanel, "URL" );
        SceneButton( "Quit", aspectRatio.PortraitPanel, "Quit" );
    }

    private static Button SpeedButton( string name, GameObject parent )
    {
        Button button = MakeButton( name, parent );
        // The CanvasRenderer lets Game.Screen mark the button (dim) when its alpha is below 1.
        button.gameObject.AddComponent<CanvasRenderer>();
        return button;
    }

    private static void OptionsScene()
    {
        GameObject panel = Make( "Options", null );
        Options options = panel.AddComponent<Options>();
        options.SlowButton = SpeedButton( "Slow", panel );
        options.NormalButton = SpeedButton( "Normal", panel );
        options.FastButton = SpeedButton( "Fast", panel );
        options.VeryFastButton = SpeedButton( "VeryFast", panel );
        options.ScrollTextToggle = Make( "ScrollText", panel ).AddComponent<Toggle>();
        options.VolumeSlider = Make( "Volume", panel ).AddComponent<Slider>();
        // Every value change calls UI_OnVolumeChanged; Game.Set then fires Release, so a typed
        // volume also reaches UI_OnVolumeSelected once the slider holds it.
        options.VolumeSlider.onValueChanged.AddPersistentListener( options.UI_OnVolumeChanged );
        options.VolumeSlider.gameObject.AddComponent<Release>().onRelease.AddPersistentListener( options.UI_OnVolumeSelected );
        options.VolumeText = Text( "VolumeText", panel );
        options.WebGLBackupPanel = Make( "WebGLBackupPanel", panel );
        // The field sits under WebGLBackupPanel, so it can be set only while that panel is active;
        // ending an edit passes the text to UI_OnVolumeInput.
        Make( "VolumeInput", options.WebGLBackupPanel ).AddComponent<TMP_InputField>().onEndEdit.AddPersistentListener( options.UI_OnVolumeInput );
        SceneButton( "Back", panel, "MainScene" );
    }

    private static void AchievementsScene()
    {
        GameObject panel = Make( "Achievements", null );
        AchievementScreen screen = panel.AddComponent<AchievementScreen>();
        screen.ChapterButtons = new List<Button>();
        for( int chapter = 1; chapter <= GameInfo.ChapterCount; chapter++ )
        {
            screen.ChapterButtons.Add( MakeButton( "Chapter" + chapter, panel ) );
        }
        screen.ChooseChapterButton = MakeButton( "ChooseChapter", panel );
        GameObject list = Make( "AchievementList", panel );
        screen.AchievementContainer = list.transform;
        // The achievement template is an inactive button inside the list container, so it never
        // prints itself; its Description also sits under an inactive DescriptionPanel.
        screen.AchievementPrefab = MakeButton( "Achievement", list, false ).gameObject.AddComponent<AchievementItem>();
        screen.AchievementPrefab.Name = Text( "Name", screen.AchievementPrefab.gameObject );
        screen.AchievementPrefab.Description = Text( "Description", Make( "DescriptionPanel", screen.AchievementPrefab.gameObject, false ) );
        screen.SecretButton = SceneButton( "Secret", panel, "URL" );
        screen.MainMenuButton = SceneButton( "MainMenu", panel, "MainScene" );
    }

    private static void StoryScene()
    {
        StoryReader reader = Make( "Story", null ).AddComponent<StoryReader>();
        // The Next button is ContinueButton, whose click StoryReader adds in Start, so no listener
        // is wired here.
        reader.StoryText = Text( "StoryText", reader.gameObject );
        reader.ContinueButton = MakeButton( "Next", reader.gameObject );
        DecisionMaker decisionMaker = Make( "Decision", null ).AddComponent<DecisionMaker>();
        reader.DecisionMaker = decisionMaker;
        decisionMaker.StoryReader = reader;
        decisionMaker.DecisionText = Text( "DecisionText", decisionMaker.gameObject );
        decisionMaker.DecisionPrompt = Text( "DecisionPrompt", decisionMaker.gameObject );
        // The Choice button is an inactive template under Choices, and its click goes to its own
        // DecisionButton's OnClick.
        Button choice = MakeButton( "Choice", Make( "Choices", decisionMaker.gameObject ), false );
        decisionMaker.decisionTemplate = choice.gameObject.AddComponent<DecisionButton>();
        decisionMaker.decisionTemplate.DecisionText = Text( "Label", choice.gameObject );
        choice.onClick.AddPersistentListener( decisionMaker.decisionTemplate.OnClick );
        SceneButton( "MainMenu", reader.gameObject, "MainScene" );
    }

    // A chapter end has a header, the secret button and a way to the achievements; a game over
    // has replay and load instead.
    private static void EndScene( bool chapterEnd )
    {
        GameObject panel = Make( "End", null );
        GameEnd gameEnd = panel.AddComponent<GameEnd>();
        // A game over leaves EndHeader and SecretButton unset, and a chapter end leaves
        // replayButton and loadButton unset.
        if( chapterEnd )
        {
            gameEnd.EndHeader = Text( "EndHeader", panel );
        }
        gameEnd.EndText = Text( "EndText", panel );
        gameEnd.PrevPageButton = MakeButton( "PreviousPage", panel );
        // The page buttons call GameEnd's flip methods; when EndText has several pages,
        // Game.Screen prints the one shown as "(page x of y)".
        gameEnd.PrevPageButton.onClick.AddPersistentListener( gameEnd.FlipToPreviousPage );
        gameEnd.NextPageButton = MakeButton( "NextPage", panel );
        gameEnd.NextPageButton.onClick.AddPersistentListener( gameEnd.FlipToNextPage );
        if( chapterEnd )
        {
            gameEnd.SecretButton = SceneButton( "Secret", panel, "URL", false );
            SceneButton( "Achievements", panel, "AchievementsScene" );
        }
        else
        {
            gameEnd.replayButton = MakeButton( "Replay", panel );
            gameEnd.loadButton = MakeButton( "Load", panel );
        }
        SceneButton( "MainMenu", panel, "MainScene" );
    }
}
