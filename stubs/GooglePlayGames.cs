// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi), not its
// code: a sign-in service on this machine. The device's account is "player" unless
// PLAYGAMES_ACCOUNT names another, or "none" for a device without one, where sign-in fails. An
// account's unlocked achievements are kept in playgames-<account>.txt beside the PlayerPrefs file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// forceRefresh is ignored and nothing is requested here; the real Builder records a
            /// request for a server auth code.
            /// </summary>
            public Builder RequestServerAuthCode( bool forceRefresh )
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    public class Achievement
    {
        public bool IsUnlocked { get; set; }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static string DeviceAccount = Environment.GetEnvironmentVariable( "PLAYGAMES_ACCOUNT" ) ?? "player";
        public static bool DebugLogEnabled;

        private string account;

        public static PlayGamesPlatform Instance { get; private set; }

        public static void InitializeInstance( PlayGamesClientConfiguration configuration )
        {
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public bool authenticated
        {
            get { return account != null; }
        }

        /// <summary>
        /// Sign-in finishes at once and the callback runs before Authenticate returns, while the
        /// real plug-in signs in through Play services and answers later.
        /// </summary>
        public void Authenticate( Action<bool> callback )
        {
            account = DeviceAccount == "none" ? null : DeviceAccount;
            if( DebugLogEnabled )
            {
                Debug.Log( "Play Games: " + ( authenticated ? "signed in as " + account : "no account on this device" ) );
            }
            callback( authenticated );
        }

        private string AccountFile
        {
            get { return Path.Combine( Path.GetDirectoryName( Path.GetFullPath( PlayerPrefs.FilePath ) ), "playgames-" + account + ".txt" ); }
        }

        private List<string> Unlocked
        {
            get { return File.Exists( AccountFile ) ? new List<string>( File.ReadAllLines( AccountFile ) ) : new List<string>(); }
        }

        public void ReportProgress( string achievementID, double progress, Action<bool> callback )
        {
            if( authenticated && progress >= 100 && !Unlocked.Contains( achievementID ) )
            {
                File.AppendAllLines( AccountFile, new[] { achievementID } );
            }
            callback( authenticated );
        }

        public Achievement GetAchievement( string achievementId )
        {
            return authenticated ? new Achievement { IsUnlocked = Unlocked.Contains( achievementId ) } : null;
        }
    }
}
