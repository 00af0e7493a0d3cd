/*
 * Sign-in button for Google Play Games. Start configures and initializes the platform, and a click
 * runs LogIn. LogIn raises OnAuthenticationStarted, activates the platform for the chosen login
 * type and starts authentication. AuthenticatedWithGoogle receives the result, swaps Label for
 * FailedLabel on failure and raises OnAuthenticationFinished.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SignInto : MonoBehaviour
{

    public delegate void AuthenticationStarted();
    public delegate void AuthenticationFinished( bool success );

    [SerializeField]
    private LoginTypes loginType;

    [SerializeField]
    private Button loginButton;

    [SerializeField]
    GameObject Label;

    [SerializeField]
    GameObject FailedLabel;

    public AuthenticationFinished OnAuthenticationFinished;
    public AuthenticationStarted OnAuthenticationStarted;

    void Start()
    {
        // The configuration requests no server auth code.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .RequestServerAuthCode( false )
                .Build();

        PlayGamesPlatform.InitializeInstance( config );
        PlayGamesPlatform.DebugLogEnabled = true;

        loginButton.onClick.AddListener( LogIn );
    }

    public void LogIn()
    {
        if( OnAuthenticationStarted != null )
        {
            OnAuthenticationStarted();
        }
        // Only Google has a branch; any other login type raises the start event and does nothing
        // more.
        switch( loginType )
        {
            case LoginTypes.Google:
                // Activate makes Play Games the Social platform, so Social.localUser authenticates
                // through it.
                PlayGamesPlatform.Activate();
                Social.localUser.Authenticate( AuthenticatedWithGoogle );
                break;
        }
    }

    //When we recieve a response from Google, we invoke this method, with a boolean whether we
    //were successful or not
    public void AuthenticatedWithGoogle( bool success )
    {
        // A failure is shown only if the local user is also not authenticated.
        if( !success && !Social.localUser.authenticated)
        {
            Label.SetActive( false );
            FailedLabel.SetActive( true );
        }

        // Listeners hear the outcome whether or not the failure label was shown.
        if( OnAuthenticationFinished != null )
        {
            OnAuthenticationFinished( success );
        }
    }
}
