// Stand-in of the game engine (UnityEngine): Component and Behaviour, the parts a GameObject is made of.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => Alive(go);
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go != null ? go.name : base.GetName();
        internal override void SetName(string v) { if (go != null) go.name = v; else base.SetName(v); }

        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string m) => go.SendMessage(m);
        public void SendMessage(string m, object v) => go.SendMessage(m, v);
        public void SendMessage(string m, SendMessageOptions o) => go.SendMessage(m, o);
        public void SendMessage(string m, object v, SendMessageOptions o) => go.SendMessage(m, v, o);
        public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(m, v, o);
        public void SendMessageUpwards(string m, SendMessageOptions o) => go.SendMessageUpwards(m, null, o);
        public void BroadcastMessage(string m) => go.BroadcastMessage(m);
        public void BroadcastMessage(string m, SendMessageOptions o) => go.BroadcastMessage(m, o);
        public void BroadcastMessage(string m, object v, SendMessageOptions o) => go.BroadcastMessage(m, v, o);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            // Setting this calls Lifecycle.EnabledChanged only for a MonoBehaviour. Other
            // behaviours just keep the flag, so disabling an AudioSource here leaves isPlaying as
            // it was, whereas in Unity a disabled AudioSource stops playing.
            set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour mb) Lifecycle.EnabledChanged(mb); }
        }
        internal void SetEnabledFlag(bool v) { _enabled = v; }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
