// Stand-in for Unity's PlayerPrefs and Resources, not Unity's code. PlayerPrefs are kept in a
// plain file between runs (PLAYERPREFS_FILE names it); Resources.Load reads the game's JSON data
// files from the Resources folder that the build copies beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string filePath = Environment.GetEnvironmentVariable( "PLAYERPREFS_FILE" ) ?? "playerprefs.txt";
        private static Dictionary<string, string> values;

        /// <summary>
        /// The file that keeps the prefs, one "key TAB value" a line; setting it rereads them.
        /// </summary>
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values = null;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if( values == null )
                {
                    values = File.Exists( filePath ) ? File.ReadAllLines( filePath ).Select( l => l.Split( '\t' ) ).ToDictionary( p => p[0], p => p[1] ) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        private static void Set( string key, string value )
        {
            Values[key] = value;
            // Each set rewrites the whole file at once, while Unity writes PlayerPrefs to disk on
            // Save or when the application quits.
            File.WriteAllLines( filePath, Values.Select( p => p.Key + "\t" + p.Value ) );
        }

        private static string Get( string key )
        {
            string value;
            return Values.TryGetValue( key, out value ) ? value : null;
        }

        public static bool HasKey( string key )
        {
            return Get( key ) != null;
        }

        public static void SetString( string key, string value )
        {
            Set( key, value );
        }

        public static string GetString( string key, string defaultValue = "" )
        {
            return Get( key ) ?? defaultValue;
        }

        public static void SetInt( string key, int value )
        {
            Set( key, value.ToString( CultureInfo.InvariantCulture ) );
        }

        public static int GetInt( string key )
        {
            int value;
            return int.TryParse( Get( key ), NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) ? value : 0;
        }

        public static void SetFloat( string key, float value )
        {
            Set( key, value.ToString( CultureInfo.InvariantCulture ) );
        }

        public static float GetFloat( string key, float defaultValue )
        {
            float value;
            return float.TryParse( Get( key ), NumberStyles.Float, CultureInfo.InvariantCulture, out value ) ? value : defaultValue;
        }
    }

    /// <summary>
    /// Fills fields by their names. Within one file an object is known by its "name", else its
    /// "id", and a string where an object belongs refers to it (a clip or sprite is a blank
    /// placeholder of that name).
    /// </summary>
    public static class Resources
    {
        public static T Load<T>( string path ) where T : Object
        {
            string file = Path.Combine( AppContext.BaseDirectory, "Resources", path + ".json" );
            if( !File.Exists( file ) )
            {
                return null;
            }
            using( JsonDocument json = JsonDocument.Parse( File.ReadAllText( file ) ) )
            {
                // A fresh name table on each call means every load builds new objects and
                // references resolve only within one file, whereas Unity returns the same loaded
                // asset each time.
                return (T)Read( typeof( T ), json.RootElement, new Dictionary<string, Object>() );
            }
        }

        private static object Read( Type type, JsonElement json, Dictionary<string, Object> named )
        {
            if( typeof( Object ).IsAssignableFrom( type ) )
            {
                JsonElement key;
                string name = json.ValueKind == JsonValueKind.String ? json.GetString()
                    : json.TryGetProperty( "name", out key ) || json.TryGetProperty( "id", out key ) ? key.GetString() : null;
                Object obj;
                if( name == null || !named.TryGetValue( name, out obj ) )
                {
                    obj = (Object)Activator.CreateInstance( type, true );
                    obj.name = name;
                    if( name != null )
                    {
                        named[name] = obj;
                    }
                }
                return json.ValueKind == JsonValueKind.Object ? Fill( obj, json, named ) : obj;
            }
            if( json.ValueKind == JsonValueKind.Object )
            {
                return Fill( Activator.CreateInstance( type ), json, named );
            }
            if( json.ValueKind != JsonValueKind.Array )
            {
                return json.Deserialize( type );
            }
            Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance( typeof( List<> ).MakeGenericType( item ) );
            foreach( JsonElement element in json.EnumerateArray() )
            {
                list.Add( Read( item, element, named ) );
            }
            if( !type.IsArray )
            {
                return list;
            }
            Array array = Array.CreateInstance( item, list.Count );
            list.CopyTo( array, 0 );
            return array;
        }

        private static object Fill( object target, JsonElement json, Dictionary<string, Object> named )
        {
            foreach( JsonProperty property in json.EnumerateObject() )
            {
                FieldInfo field = target.GetType().GetField( property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
                if( field != null )
                {
                    field.SetValue( target, Read( field.FieldType, property.Value, named ) );
                }
            }
            return target;
        }
    }
}
