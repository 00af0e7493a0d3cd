// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms), not Unity's
// code. Until a platform is activated nobody is signed in and progress is not reported.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate( Action<bool> callback );
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportProgress( string achievementID, double progress, Action<bool> callback );
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// With no platform activated, every sign-in and report answers false here, whereas Unity's
        /// default local platform signs in a local user.
        /// </summary>
        private class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser
            {
                get { return this; }
            }

            public bool authenticated
            {
                get { return false; }
            }

            public void Authenticate( Action<bool> callback )
            {
                callback( false );
            }

            public void ReportProgress( string achievementID, double progress, Action<bool> callback )
            {
                callback( false );
            }
        }

        private static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? ( active = new NoPlatform() ); }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress( string achievementID, double progress, Action<bool> callback )
        {
            Active.ReportProgress( achievementID, progress, callback );
        }
    }
}
