/*
 * Manages the login panels. When the player is already signed in it hides the login screen and
 * moves on to loading; otherwise it reacts to the authentication events of a SignInto component.
 * In the pre-launch scene it hands control to FirstTimeRun. In any other scene it waits for the
 * next scene load and clears all of its panels if that scene is OptionsScene. A successful sign-in
 * triggers a Google achievement sync.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckForSignIn : MonoBehaviour
{
    [SerializeField]
    private LoginTypes loginType;

    [SerializeField]
    private GameObject SuccessInLoginScreen;
    [SerializeField]
    private GameObject LoginScreen;
    [SerializeField]
    private GameObject Authenticating;

    [SerializeField]
    private GameObject LoadingScreen;

    private SignInto signIntoButton;

    private bool outOfFocus;

    private void Awake()
    {
        // This overwrites the inspector value, so Start always takes the Google path.
        loginType = LoginTypes.Google;
    }

    private void Start()
    {
        switch (loginType)
        {
            case LoginTypes.Google:
                StartForGoogle();
                break;
            case LoginTypes.Steam:
                StartForSteam();
                break;
            case LoginTypes.WebGL:
                StartWebGL();
                break;
        }
    }

    private void StartWebGL()
    {
        LoginScreen.SetActive(false);
        LoadingScreen.SetActive(true);

        if (SceneManager.GetActiveScene().name.Equals("PreScene"))
        {
            FindObjectOfType<FirstTimeRun>().LoadGame();
        }
        else
        {
            SceneManager.sceneLoaded += DisableSelf;
        }
    }

    private void StartForSteam()
    {
    }

    private void StartForGoogle()
    {
        signIntoButton = FindObjectOfType<SignInto>();
        // Without a SignInto in the scene no events are wired, and only the already-authenticated
        // branch below can move past the login screen.
        if (signIntoButton != null)
        {
            signIntoButton.OnAuthenticationFinished += CheckAuthentication;
            signIntoButton.OnAuthenticationStarted += OnStartLogIn;
        }

        if (Social.localUser.authenticated)
        {
            LoginScreen.SetActive(false);
            LoadingScreen.SetActive(true);

            if (SceneManager.GetActiveScene().name.Equals("PreScene"))
            {
                FindObjectOfType<FirstTimeRun>().LoadGame();
            }
            else
            {
                SceneManager.sceneLoaded += DisableSelf;
            }
        }
    }

    private void OnStartLogIn()
    {
        LoginScreen.SetActive(false);
        Authenticating.SetActive(true);
    }

    private void CheckAuthentication(bool success)
    {
        CheckGoogleAuthentication(success);
    }

    private void CheckGoogleAuthentication(bool success)
    {
        Authenticating.SetActive(false);

        if (success)
        {
            SuccessInLoginScreen.SetActive(true);
            GameInfo.Achievements.SyncGoogleAchievements();
        }
        else
        {
            // A reported failure still counts as signed in when the social user is already
            // authenticated.
            if (Social.localUser.authenticated)
            {
                SuccessInLoginScreen.SetActive(true);
                GameInfo.Achievements.SyncGoogleAchievements();
            }
            else
            {
                LoginScreen.SetActive(true);
            }
        }
    }

    private void DisableSelf(Scene scene, LoadSceneMode mode)
    {
        // The handler unsubscribes on the first load of any scene, so the panels are cleared only
        // if that first scene is OptionsScene.
        SceneManager.sceneLoaded -= DisableSelf;
        if (scene.name.Equals("OptionsScene"))
        {
            SuccessInLoginScreen.SetActive(false);
            LoginScreen.SetActive(false);
            Authenticating.SetActive(false);
            LoadingScreen.SetActive(false);
        }
    }
}
