/*
 * Contract exposing a scene name plus Initialize and Dispose lifecycle methods.
 */
using UnityEngine;

namespace GALMEZA.Patterns 
{
    public interface IPortable 
    {
        string sceneName { get; }
        void Initialize();
        void Dispose();
    }
}
