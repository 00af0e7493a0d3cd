// Stand-in for Unity's events (UnityEngine.Events) and UI controls (UnityEngine.UI), not Unity's
// code: controls hold their state and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// Events hold inspector-wired and AddListener listeners in separate lists and invoke the
    /// persistent ones first; CloneFor copies an event for Instantiate, dropping runtime listeners
    /// and retargeting persistent ones at the clones. Toggle and Slider fire their events only when
    /// the value changes.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>( T0 arg0 );
    public delegate void UnityAction<T0, T1>( T0 arg0, T1 arg1 );

    /// <summary>
    /// Persistent listeners are the ones the inspector wires; runtime ones come from AddListener.
    /// </summary>
    public abstract class UnityEventBase
    {
        protected List<Delegate> persistent = new List<Delegate>();
        protected List<Delegate> runtime = new List<Delegate>();

        protected List<Delegate> Listeners
        {
            get { return persistent.Concat( runtime ).ToList(); }
        }

        internal UnityEventBase CloneFor( Dictionary<Object, Object> map )
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.runtime = new List<Delegate>();
            copy.persistent = persistent.Select( d => d.Target is Object target && map.ContainsKey( target ) ? Delegate.CreateDelegate( d.GetType(), map[target], d.Method ) : d ).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddPersistentListener( UnityAction call )
        {
            persistent.Add( call );
        }

        public void AddListener( UnityAction call )
        {
            runtime.Add( call );
        }

        public void RemoveListener( UnityAction call )
        {
            runtime.Remove( call );
        }

        public void Invoke()
        {
            foreach( UnityAction call in Listeners )
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddPersistentListener( UnityAction<T0> call )
        {
            persistent.Add( call );
        }

        public void AddListener( UnityAction<T0> call )
        {
            runtime.Add( call );
        }

        public void Invoke( T0 arg0 )
        {
            foreach( UnityAction<T0> call in Listeners )
            {
                call( arg0 );
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    public class Image : Component
    {
    }

    public class Toggle : Component
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if( on != value )
                {
                    on = value;
                    onValueChanged.Invoke( value );
                }
            }
        }
    }

    public class Slider : Component
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float current;

        public float value
        {
            get { return current; }
            set
            {
                if( current != value )
                {
                    current = value;
                    onValueChanged.Invoke( value );
                }
            }
        }
    }
}
