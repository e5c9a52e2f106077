/*
 * Generic accessor that makes sure one component of type T exists and is reachable. The first
 * Instance access caches a T found in the scene, or adds T to a new GameObject named after its
 * type. Destroying that object clears the cache, so a later access finds or builds another one.
 * Quitting sets a flag that stops any further creation. Each T gets separate static state, because
 * the fields are per closed generic type.
 */
using System;
using UnityEngine;

namespace GALMEZA.Patterns
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static Singleton()
        {

        }
        protected Singleton() { }
         

        private static T _instance;
        static bool applicationIsQuitting;
        [Obsolete("instance is deprectaed, plase use Instance instaed")]
        public static T instance
        {
            get { return Instance; }
        }

        public static T Instance
        {
            get
            {
                // After OnApplicationQuit, this flag stays set, so Instance yields null rather
                // than creating a new object.
                if (applicationIsQuitting) return null;
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                    if (_instance == null)
                    {
                        // Reached only when no T exists anywhere, so calling Instance can create a
                        // scene object as a side effect.
                        _instance = new GameObject().AddComponent<T>();
                        _instance.gameObject.name = _instance.GetType().Name;
                    }
                }

                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return !IsDestroyed; }
        }

        /// <summary>
        /// Checks the cached reference only; HasInstance is its negation and neither of them
        /// triggers the lazy creation that Instance does.
        /// </summary>
        public static bool IsDestroyed
        {
            get { return _instance == null; }
        }



        protected virtual void OnDestroy()
        {
            _instance = null;
        }

        protected virtual void OnApplicationQuit()
        {
            _instance = null;
            applicationIsQuitting = true;
        }
    }
}
