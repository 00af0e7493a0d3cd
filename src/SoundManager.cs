/*
 * Keeps one music player alive across scenes and cross-fades between tracks. PlayMusic sets a
 * target clip and volume. The CrossFadeMusic coroutine started in Awake then fades the current
 * clip out, swaps in the target and fades back in. ChangeVolume sets the volume at once, with no
 * fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource Source;
    public SoundMode CurrentSoundMode;

    // Singleton
    private static SoundManager instance;
    /// <summary>
    /// Null until the first SoundManager has run Awake.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if( instance != null )
            {
                return instance;
            }
            return null;
        }
    }

    // Audio info
    private AudioClip targetClip;
    private float currentVolume;

    private void Awake()
    {
        if( instance == null )
        {
            DontDestroyOnLoad( gameObject );
            Source = GetComponent<AudioSource>();
            instance = this;
            currentVolume = GameInfo.MusicVolume;
            targetClip = Source.clip;
            StartCoroutine( "CrossFadeMusic" );
        }
        else
        {
            // A later copy hands its clip to the existing instance as main menu music and then
            // removes itself, so only the first instance plays.
            instance.PlayMusic( GetComponent<AudioSource>().clip, SoundMode.MainMenu );
            Destroy( gameObject );
        }
    }

    public void PlayMusic( AudioClip musicClip, SoundMode newSoundMode )
    {
        // The call is ignored when the mode is unchanged or the stored volume is 0, so repeated
        // calls for the same screen do not restart the fade.
        if( CurrentSoundMode != newSoundMode && GameInfo.MusicVolume > 0.0f )
        {
            targetClip = musicClip;
            currentVolume = GameInfo.MusicVolume;
            CurrentSoundMode = newSoundMode;
        }
        if( !Source.isPlaying )
        {
            Source.Play();
        }
    }

    IEnumerator CrossFadeMusic()
    {
        while( true )
        {

            if( Source.clip == targetClip && Source.volume == currentVolume )
            {
                yield return null;
            }
            if( Source.clip == targetClip )
            {
                // Volume moves at 0.5 per second, so fading out from 1.0 takes about 2 seconds and
                // fading back in takes about 2 more.
                Source.volume = Mathf.MoveTowards( Source.volume, currentVolume, Time.deltaTime / 2 );
            }
            else
            {
                // The clip is swapped only once playback is fully silent.
                if( Source.volume <= 0 )
                {
                    Source.clip = targetClip;
                    Source.Play();
                    yield return null;
                }
                Source.volume = Mathf.MoveTowards( Source.volume, 0, Time.deltaTime / 2 );
            }
            yield return null;

        }
    }

    public void ChangeVolume( float newVolume )
    {
        // Setting both values leaves the coroutine nothing to fade.
        Source.volume = newVolume;
        currentVolume = newVolume;
    }
}
