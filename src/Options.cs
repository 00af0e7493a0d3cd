/*
 * Settings screen for text speed, text animation and music volume, all stored in PlayerPrefs.
 * Start wires the four speed buttons and the toggle, then LoadCurrentOptions shows the stored
 * values by calling the matching speed handler. That handler re-saves the value and highlights its
 * button by dimming the others. Volume is stored as a fraction from 0 to 1 and shown on the slider
 * as 0 to 100. UI_OnVolumeChanged only changes playback, while UI_OnVolumeSelected and
 * UI_OnVolumeInput save the value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Options : MonoBehaviour
{

    public Button SlowButton;
    public Button NormalButton;
    public Button FastButton;
    public Button VeryFastButton;
    public Toggle ScrollTextToggle;
    public TextMeshProUGUI VolumeText;
    public GameObject WebGLBackupPanel;
    public Slider VolumeSlider;

	// Use this for initialization
	void Start ()
    {
        // Listeners are added before LoadCurrentOptions, so setting the toggle there already goes
        // through UI_OnTextScrollsToggled.
        SlowButton.onClick.AddListener( UI_OnTextSlow );
        NormalButton.onClick.AddListener( UI_OnTextNormal );
        FastButton.onClick.AddListener( UI_OnTextFast );
        VeryFastButton.onClick.AddListener( UI_OnTextVeryFast );
        ScrollTextToggle.onValueChanged.AddListener( UI_OnTextScrollsToggled );
        LoadCurrentOptions();
    }

    void LoadCurrentOptions()
    {
        // Changing isOn fires onValueChanged. When the toggle turns on, the handler calls
        // LoadCurrentOptions again, and that second pass finds isOn unchanged, so the chain stops.
        ScrollTextToggle.isOn = PlayerPrefs.GetInt( "AnimateText" ) == 1;
        string message = PlayerPrefs.GetString( "TextShowSpeed", "Slow" );
        switch( message )
        {
            case "Slow":
                UI_OnTextSlow();
                break;
            case "Normal":
                UI_OnTextNormal();
                break;
            case "Fast":
                UI_OnTextFast();
                break;
            case "VeryFast":
                UI_OnTextVeryFast();
                break;
            // An unknown stored value leaves all four buttons at their current alpha.
            default:
                break;
        }        
        // Example: a stored 0.5 shows as 50 on the slider.
        VolumeSlider.value = UnityEngine.PlayerPrefs.GetFloat( "MusicVolume", 1.0f ) * 100;
        VolumeText.SetText( VolumeSlider.value.ToString() );
    }

    public void UI_OnTextScrollsToggled( bool toggle )
    {
        PlayerPrefs.SetInt( "AnimateText", toggle ? 1 : 0 );
        if( toggle == true )
        {
            LoadCurrentOptions();
        }
    }

    public void UI_OnTextSlow()
    {
        PlayerPrefs.SetString( "TextShowSpeed", "Slow" );
        // Unselected speeds are dimmed to 0.25 alpha and the chosen one is at full alpha; each of
        // the four handlers follows this pattern.
        NormalButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
        FastButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
        VeryFastButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
        SlowButton.GetComponent<CanvasRenderer>().SetAlpha( 1.0f );
    }

    public void UI_OnTextNormal()
    {
        PlayerPrefs.SetString( "TextShowSpeed", "Normal" );
        NormalButton.GetComponent<CanvasRenderer>().SetAlpha( 1.0f );
        FastButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
        VeryFastButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
        SlowButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
    }

    public void UI_OnTextFast()
    {
        PlayerPrefs.SetString( "TextShowSpeed", "Fast" );
        NormalButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
        FastButton.GetComponent<CanvasRenderer>().SetAlpha( 1.0f );
        VeryFastButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
        SlowButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
    }

    public void UI_OnTextVeryFast()
    {
        PlayerPrefs.SetString( "TextShowSpeed", "VeryFast" );
        NormalButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
        FastButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
        VeryFastButton.GetComponent<CanvasRenderer>().SetAlpha( 1.0f );
        SlowButton.GetComponent<CanvasRenderer>().SetAlpha( 0.25f );
    }


    public void UI_OnVolumeChanged(float newVolume)
    {
        // Live change only; nothing is saved here.
        VolumeText.SetText( newVolume.ToString() );
        SoundManager.Instance.ChangeVolume( newVolume / 100f );
    }

    public void UI_OnVolumeSelected()
    {
        float newVolume = VolumeSlider.value;
        // Converts the slider's 0 to 100 range back to the stored fraction.
        PlayerPrefs.SetFloat( "MusicVolume", newVolume / 100f );
        VolumeText.SetText( newVolume.ToString() );
    }

    public void UI_OnVolumeInput(string volumeInput)
    {
        float inputNumber;
        if(float.TryParse(volumeInput, out inputNumber))
        {
            // Example: an input of 150 is clamped to 100 and stored as 1.0. Text that does not
            // parse is ignored entirely.
            inputNumber = Mathf.Clamp( inputNumber, 0f, 100f );
            PlayerPrefs.SetFloat( "MusicVolume", inputNumber / 100f );
            VolumeSlider.value = inputNumber;
            VolumeText.SetText( inputNumber.ToString() );
            SoundManager.Instance.ChangeVolume( inputNumber / 100f );
            // Restarts the current clip from the beginning after the change.
            SoundManager.Instance.Source.Stop();
            SoundManager.Instance.Source.Play();
            // Writes the clamped value back into the panel's input field so it shows what was
            // applied.
            WebGLBackupPanel.GetComponentInChildren<TMP_InputField>().text = inputNumber.ToString();
        }
    }
}
