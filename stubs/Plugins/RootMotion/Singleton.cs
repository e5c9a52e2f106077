// Stand-in for the RootMotion plug-in's Singleton: a MonoBehaviour whose one instance registers itself in Awake.
using UnityEngine;

namespace RootMotion
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T instance { get; private set; }

        protected virtual void Awake()
        {
            if (instance != null) Debug.LogError(typeof(T) + " is a singleton; a second instance was added.");
            instance = (T)this;
        }
    }
}
