/*
 * Drives the game from a console. The constructor registers the scene builders and queues
 * PreScene, and Main prints the screen, then passes each input line to Do until input ends or Quit
 * is set. Do waits, clicks a button or sets a control, checked in that order, then runs another
 * second of frames and returns Screen's text. Objects are found by walking the active scene depth
 * first, and every inactive subtree is skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The console host, doing the engine's part: it loads PreScene, runs frames, prints what is on
/// screen and clicks or sets what the user types.
/// </summary>
public class Game
{
    /// <summary>
    /// Set by the Application.quitting handler that the constructor adds; Main stops reading once
    /// it is true.
    /// </summary>
    public bool Quit;

    public Game()
    {
        Engine.Reset();
        Application.quitting += () => Quit = true;
        Scenes.Register();
        // LoadSceneAsync only queues the scene, so the Run that follows supplies the frames in
        // which it loads, and the first printed screen is PreScene's.
        SceneManager.LoadSceneAsync( "PreScene" );
        Run( 1f );
    }

    public static void Main()
    {
        Game game = new Game();
        Console.WriteLine( game.Screen() );
        for( string line; !game.Quit && ( line = Console.ReadLine() ) != null; )
        {
            // Trimming drops trailing blanks, which would otherwise become the cut point and leave
            // an empty value.
            Console.WriteLine( game.Do( line.Trim() ) );
        }
    }

    public void Run( float seconds )
    {
        // Adds FrameTime until the total reaches seconds, so a zero or negative time runs no frame
        // and a fraction still runs a whole frame.
        for( float time = 0f; time < seconds; time += Engine.FrameTime )
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// "wait [seconds]" runs frames; a button's name or label clicks it; "NAME VALUE" sets a
    /// toggle (on / off), a slider (dragged and released) or an input field (typed and ended).
    /// Then a second of frames runs and the screen is returned.
    /// </summary>
    public string Do( string line )
    {
        // The last space splits a control name from its value, so "Scroll Text on" gives the name
        // "Scroll Text" and the value "on"; with no space, cut is -1 and value is the whole line.
        int cut = line.LastIndexOf( ' ' );
        string value = line.Substring( cut + 1 );
        // A button must be interactable and match the whole line, by object name or label,
        // ignoring case.
        Button button = Shown().Select( g => g.GetComponent<Button>() ).FirstOrDefault( b => b != null && b.interactable && ( Is( b.gameObject.name, line ) || Is( LabelText( b.gameObject ), line ) ) );
        // The first shown object with that name is taken whatever its components; Set changes
        // nothing if it has none of the three it knows.
        GameObject control = cut > 0 ? Shown().FirstOrDefault( g => Is( g.name, line.Substring( 0, cut ) ) ) : null;
        // Checked before buttons, so any line starting with wait waits: "wait" alone runs 4
        // seconds, and "wait 2.5" runs 2.5, read with a dot in any culture.
        if( line.StartsWith( "wait" ) )
        {
            Run( cut > 0 ? float.Parse( value, CultureInfo.InvariantCulture ) : 4f );
        }
        else if( button != null )
        {
            button.onClick.Invoke();
        }
        else if( control != null )
        {
            Set( control, value );
        }
        else
        {
            return "Nothing to click or set: " + line;
        }
        // Runs after every action, a wait included, so "wait 2" advances three seconds in all.
        Run( 1f );
        return Screen();
    }

    private static void Set( GameObject control, string value )
    {
        Toggle toggle = control.GetComponent<Toggle>();
        Slider slider = control.GetComponent<Slider>();
        TMP_InputField input = control.GetComponent<TMP_InputField>();
        float number;
        if( toggle != null )
        {
            // Only the exact lowercase "on" turns it on; any other value turns it off.
            toggle.isOn = value == "on";
        }
        // A value that is not a number leaves the slider as it was and fires no release.
        if( slider != null && float.TryParse( value, NumberStyles.Float, CultureInfo.InvariantCulture, out number ) )
        {
            slider.value = number;
            control.GetComponent<Release>().onRelease.Invoke();
        }
        if( input != null )
        {
            input.text = value;
            input.onEndEdit.Invoke( value );
        }
    }

    private static bool Is( string name, string line )
    {
        return string.Equals( name, line, StringComparison.OrdinalIgnoreCase );
    }

    // The active objects of the scene, depth first.
    private static IEnumerable<GameObject> Shown()
    {
        return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany( Shown );
    }

    private static IEnumerable<GameObject> Shown( GameObject gameObject )
    {
        if( !gameObject.activeSelf )
        {
            return Enumerable.Empty<GameObject>();
        }
        return new[] { gameObject }.Concat( gameObject.transform.Cast<Transform>().SelectMany( t => Shown( t.gameObject ) ) );
    }

    private static string LabelText( GameObject button )
    {
        TextMeshProUGUI label = button.GetComponentInChildren<TextMeshProUGUI>();
        return label == null ? button.name : label.text;
    }

    /// <summary>
    /// Texts (yellow ones marked *, long ones by page), buttons as [clickable] or (not),
    /// controls with their values, and the music playing.
    /// </summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder( "== " + SceneManager.GetActiveScene().name + "\n" );
        foreach( GameObject shown in Shown() )
        {
            Button button = shown.GetComponent<Button>();
            TextMeshProUGUI text = shown.GetComponent<TextMeshProUGUI>();
            CanvasRenderer renderer = shown.GetComponent<CanvasRenderer>();
            // Texts directly under a button are skipped, since they already appear as its label.
            bool inButton = shown.transform.parent != null && shown.transform.parent.GetComponent<Button>() != null;
            if( button != null )
            {
                TextMeshProUGUI label = shown.GetComponentInChildren<TextMeshProUGUI>();
                // An interactable button prints as "[Next]", and a disabled one with a label that
                // is exactly yellow as "(*Chapter2)".
                screen.Append( button.interactable ? "[" : "(" ).Append( label != null && label.color.Equals( Color.yellow ) ? "*" : "" ).Append( LabelText( shown ) ).Append( button.interactable ? "]" : ")" );
                // <blocked> follows when an Image is found in the button or below it, as with the
                // Blocked child of each chapter button; (dim) follows when its alpha is below 1.
                screen.Append( shown.GetComponentInChildren<Image>() != null ? " <blocked>" : "" ).Append( renderer != null && renderer.GetAlpha() < 1f ? " (dim)" : "" ).Append( '\n' );
            }
            else if( text != null && text.text.Length > 0 && !inButton )
            {
                string[] lines = text.text.Split( '\n' );
                // With several pages, page p skips (p-1)*LinesPerPage of the newline-split lines,
                // takes the next LinesPerPage and adds "(page p of n)".
                screen.Append( text.textInfo.pageCount > 1 ? string.Join( "\n", lines.Skip( ( text.pageToDisplay - 1 ) * TextMeshProUGUI.LinesPerPage ).Take( TextMeshProUGUI.LinesPerPage ) ) + "\n(page " + text.pageToDisplay + " of " + text.textInfo.pageCount + ")" : text.text ).Append( '\n' );
            }
            else if( shown.GetComponent<Toggle>() != null )
            {
                // Because of the else chain, an object with both a text and a control prints only
                // the text.
                screen.Append( shown.name + ": " + ( shown.GetComponent<Toggle>().isOn ? "on" : "off" ) + "\n" );
            }
            else if( shown.GetComponent<Slider>() != null )
            {
                screen.Append( shown.name + ": " + shown.GetComponent<Slider>().value + "\n" );
            }
            else if( shown.GetComponent<TMP_InputField>() != null )
            {
                screen.Append( shown.name + ": \"" + shown.GetComponent<TMP_InputField>().text + "\"\n" );
            }
        }
        if( SoundManager.Instance != null && SoundManager.Instance.Source.isPlaying )
        {
            // Math.Round rounds halves to even, so a volume of 0.125 prints as 12%.
            screen.Append( "Music: " + SoundManager.Instance.Source.clip.name + " at " + Math.Round( SoundManager.Instance.Source.volume * 100 ) + "%\n" );
        }
        return screen.ToString();
    }
}

/// <summary>
/// The slider's pointer-up trigger, wired in the scene as Unity's EventTrigger would be.
/// </summary>
public class Release : Component
{
    public UnityEngine.Events.UnityEvent onRelease = new UnityEngine.Events.UnityEvent();
}
