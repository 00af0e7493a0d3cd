// Stand-in for the Unity engine (UnityEngine), not Unity's code: objects, components, the frame
// loop with Awake, Start and coroutines on simulated time, and the small engine services that the
// game's scripts call. Audio and sprites are blank placeholders by name; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static List<Object> All = new List<Object>();
        internal bool destroyed;

        public string name { get; set; }

        public Object()
        {
            All.Add( this );
        }

        // As in Unity, a destroyed object equals null.
        private static bool Dead( Object o )
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==( Object a, Object b )
        {
            return Dead( a ) ? Dead( b ) : !Dead( b ) && ReferenceEquals( a, b );
        }

        public static bool operator !=( Object a, Object b )
        {
            return !( a == b );
        }

        public override bool Equals( object other )
        {
            return base.Equals( other );
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Clones the original's object and its children under parent, pointing references and
        /// inspector-wired events inside it at the clones; runtime listeners are not copied.
        /// </summary>
        public static T Instantiate<T>( T original, Transform parent ) where T : Object
        {
            // Unity's Instantiate takes any object; this stub casts the original to Component, so
            // only a component can be cloned.
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> copies = new List<Component>();
            ( (Component)(Object)original ).gameObject.Clone( parent, map, copies );
            foreach( Component copy in copies )
            {
                for( Type type = copy.GetType(); type != typeof( Object ); type = type.BaseType )
                {
                    foreach( FieldInfo field in type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
                    {
                        object value = field.GetValue( copy );
                        if( value is Object reference && map.ContainsKey( reference ) )
                        {
                            field.SetValue( copy, map[reference] );
                        }
                        else if( value is Events.UnityEventBase unityEvent )
                        {
                            field.SetValue( copy, unityEvent.CloneFor( map ) );
                        }
                    }
                }
            }
            copies.ForEach( Engine.Added );
            return (T)map[original];
        }

        /// <summary>
        /// Unlike Unity, which destroys at the end of the frame, this stub destroys at once; a
        /// destroyed component also stays in its object's component list, where GetComponent can
        /// still return it as an object that equals null.
        /// </summary>
        public static void Destroy( Object obj )
        {
            GameObject gameObject = obj as GameObject;
            if( gameObject != null )
            {
                gameObject.transform.parent = null;
                gameObject.Destroyed();
            }
            obj.destroyed = true;
            All.Remove( obj );
        }

        /// <summary>
        /// Unity also accepts a component here and keeps its game object; this stub casts to
        /// GameObject and so accepts only a game object.
        /// </summary>
        public static void DontDestroyOnLoad( Object target )
        {
            ( (GameObject)target ).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return All.OfType<GameObject>().Where( g => g.activeInHierarchy ).Select( g => g.GetComponent<T>() ).FirstOrDefault( c => c != null );
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject( string name )
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
        }

        public void SetActive( bool value )
        {
            // Unity also runs OnEnable, OnDisable and a pending Awake when activation changes;
            // this stub only sets the flag.
            activeSelf = value;
        }

        /// <summary>
        /// While a scene is being built, Awake waits until all its objects are there.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add( component );
            Engine.Added( component );
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Depth first over this object and its active children; null when this is inactive.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            if( !activeInHierarchy )
            {
                return null;
            }
            return GetComponent<T>() ?? transform.children.Select( c => c.gameObject.GetComponentInChildren<T>() ).FirstOrDefault( c => c != null );
        }

        internal void Clone( Transform parent, Dictionary<Object, Object> map, List<Component> copies )
        {
            GameObject copy = new GameObject( map.Count == 0 ? name + "(Clone)" : name );
            copy.activeSelf = activeSelf;
            copy.transform.parent = parent;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach( Component component in components.Skip( 1 ) )
            {
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add( clone );
                copies.Add( clone );
                map[component] = clone;
            }
            foreach( Transform child in transform.children.ToList() )
            {
                child.gameObject.Clone( copy.transform, map, copies );
            }
        }

        internal void Destroyed()
        {
            foreach( Transform child in transform.children.ToList() )
            {
                Destroy( child.gameObject );
            }
            components.ForEach( Destroy );
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            // Unity's Instantiate copies only serialized fields; this memberwise copy carries
            // every field, private ones included.
            Component copy = (Component)MemberwiseClone();
            All.Add( copy );
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if( (object)parentTransform != null )
                {
                    parentTransform.children.Remove( this );
                }
                parentTransform = value;
                if( (object)value != null )
                {
                    value.children.Add( this );
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine( string methodName )
        {
            Engine.Run( this, methodName, (IEnumerator)Engine.Call( this, methodName ) );
        }

        public void StartCoroutine( IEnumerator routine )
        {
            Engine.Run( this, null, routine );
        }

        public void StopCoroutine( string methodName )
        {
            Engine.Stop( this, methodName );
        }
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage( AttributeTargets.Field )]
    public class SerializeField : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds( float seconds )
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public float progress;
    }

    /// <summary>
    /// The stand-in's player loop, driven by the host: scenes are built by the registered
    /// builders, and each frame loads a pending scene, starts new scripts and steps coroutines.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        private class Routine
        {
            public MonoBehaviour Owner;
            public string Name;
            public IEnumerator Body;
            public float Wait;
        }

        private static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static List<Routine> routines = new List<Routine>();
        private static List<MonoBehaviour> toAwake;
        internal static string ActiveScene = string.Empty;
        internal static string PendingScene;
        internal static AsyncOperation PendingLoad;

        public static void Register( string scene, Action build )
        {
            builders[scene] = build;
        }

        /// <summary>
        /// Destroys every object and forgets the scene and sign-in, as a fresh start of the player.
        /// </summary>
        public static void Reset()
        {
            Object.All.ForEach( o => o.destroyed = true );
            Object.All.Clear();
            routines.Clear();
            ActiveScene = string.Empty;
            PendingScene = null;
            SceneManagement.SceneManager.Reset();
            Social.Active = null;
        }

        /// <summary>
        /// Unlike Unity's player loop, no Update or LateUpdate is ever called; a frame only loads a
        /// scene, starts scripts and steps coroutines.
        /// </summary>
        public static void Frame()
        {
            // Every frame lasts exactly FrameTime, 0.02 s, unlike Unity's measured deltaTime.
            Time.deltaTime = FrameTime;
            if( PendingScene != null )
            {
                Load();
            }
            foreach( MonoBehaviour behaviour in Object.All.OfType<MonoBehaviour>().ToList() )
            {
                if( !behaviour.started && behaviour != null && behaviour.gameObject.activeInHierarchy )
                {
                    behaviour.started = true;
                    Call( behaviour, "Start" );
                }
            }
            foreach( Routine routine in routines.ToList() )
            {
                if( routines.Contains( routine ) )
                {
                    Step( routine );
                }
            }
        }

        private static void Load()
        {
            string scene = PendingScene;
            PendingScene = null;
            foreach( GameObject root in Object.All.OfType<GameObject>().Where( g => !g.kept && g.transform.parent == null ).ToList() )
            {
                Object.Destroy( root );
            }
            ActiveScene = scene;
            toAwake = new List<MonoBehaviour>();
            builders[scene]();
            List<MonoBehaviour> built = toAwake;
            toAwake = null;
            built.ForEach( Added );
            // Unity spreads an async load over several frames; here the whole load completes
            // within one Frame call.
            PendingLoad.progress = 1f;
            SceneManagement.SceneManager.Loaded( scene );
        }

        internal static void Added( Component component )
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if( (object)behaviour == null )
            {
                return;
            }
            behaviour.started = false;
            if( toAwake != null )
            {
                toAwake.Add( behaviour );
            }
            else if( behaviour != null )
            {
                // Unity holds Awake back while the game object is inactive; this stub awakes the
                // script anyway.
                Call( behaviour, "Awake" );
            }
        }

        internal static object Call( MonoBehaviour behaviour, string method )
        {
            MethodInfo info = behaviour.GetType().GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
            return info == null ? null : info.Invoke( behaviour, BindingFlags.DoNotWrapExceptions, null, null, null );
        }

        internal static void Run( MonoBehaviour owner, string name, IEnumerator body )
        {
            Routine routine = new Routine { Owner = owner, Name = name, Body = body };
            routines.Add( routine );
            Step( routine );
        }

        internal static void Stop( MonoBehaviour owner, string name )
        {
            routines.RemoveAll( r => r.Owner == owner && r.Name == name );
        }

        // A coroutine ends with its object's destruction or deactivation, as in Unity.
        private static void Step( Routine routine )
        {
            if( routine.Owner == null || !routine.Owner.gameObject.activeInHierarchy )
            {
                routines.Remove( routine );
                return;
            }
            if( ( routine.Wait -= Time.deltaTime ) > 0f )
            {
                return;
            }
            if( !routine.Body.MoveNext() )
            {
                routines.Remove( routine );
                return;
            }
            // Unity waits for a yielded nested IEnumerator or AsyncOperation to finish; here any
            // yield other than WaitForSeconds waits a single frame.
            WaitForSeconds wait = routine.Body.Current as WaitForSeconds;
            routine.Wait = wait == null ? 0f : wait.seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color( float r, float g, float b, float a )
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color yellow
        {
            get { return new Color( 1f, 0.92f, 0.016f, 1f ); }
        }

        public static Color white
        {
            get { return new Color( 1f, 1f, 1f, 1f ); }
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Unity clears isPlaying when a non-looping clip ends; here it stays true until Stop.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class CanvasRenderer : Component
    {
        private float alpha = 1f;

        public void SetAlpha( float value )
        {
            alpha = value;
        }

        public float GetAlpha()
        {
            return alpha;
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static int Range( int minInclusive, int maxExclusive )
        {
            return generator.Next( minInclusive, maxExclusive );
        }
    }

    public static class Mathf
    {
        public static float MoveTowards( float current, float target, float maxDelta )
        {
            return Math.Abs( target - current ) <= maxDelta ? target : current + Math.Sign( target - current ) * maxDelta;
        }

        public static float Clamp( float value, float min, float max )
        {
            return Math.Clamp( value, min, max );
        }
    }

    public static class Debug
    {
        public static void Log( object message )
        {
            Console.WriteLine( message );
        }

        public static void LogError( object message )
        {
            Console.WriteLine( "Error: " + message );
        }
    }

    /// <summary>
    /// Quit raises quitting for the host to end; a URL is printed, never opened.
    /// </summary>
    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            if( quitting != null )
            {
                quitting();
            }
        }

        public static void OpenURL( string url )
        {
            Console.WriteLine( "Open in the browser: " + url );
        }
    }
}
