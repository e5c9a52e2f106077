/*
 * Lazily provides a single component of type T. Instance returns the cached object if there is
 * one. Otherwise it looks for an existing T in the loaded scenes, and if none is found it creates
 * a new GameObject carrying T, named after the component's type. OnDestroy clears the cache, so
 * the next access searches again. OnApplicationQuit sets a flag that makes Instance return null
 * from then on. Static fields belong to each closed generic type, so every T has its own cache and
 * flag.
 */
using System;
using UnityEngine;

namespace GALMEZA.Patterns
{
    public abstract class Portable<T> : MonoBehaviour where T : MonoBehaviour
    {
        static Portable()
        {

        }
        protected Portable() { }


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
                // The static flag is never reset, so once the app quits, Instance returns null
                // from then on.
                if (applicationIsQuitting) return null;
                if (_instance == null)
                {
                    // FindObjectOfType returns an active, loaded T or null; the as-cast keeps the
                    // result null when the search finds nothing.
                    _instance = FindObjectOfType(typeof(T)) as T;
                    if (_instance == null)
                    {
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
        /// Reads only the cache, never searches or creates, so it reports destroyed before the
        /// first Instance access even if a T already exists; Unity's overloaded == also treats a
        /// destroyed object as null.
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
