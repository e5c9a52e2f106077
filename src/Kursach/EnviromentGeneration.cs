/*
 * Holds serializable settings for a named group of prefabs, laid out with spacing in the
 * inspector, next to an empty component that also runs in edit mode.
 */
using UnityEngine;
namespace Kursach {
    [System.Serializable]
    public class GenerateObject
    {
        [Space(8)] public string name;
        [Space(10)] public GameObject[] prefabs;
        [Space(8)] public float waterLine = 2;
        public float mountainsLine = float.PositiveInfinity;
        public float DPM = 0.001f;
        public bool normalize = true;
    }

    [ExecuteInEditMode]
    public class EnviromentGeneration : MonoBehaviour
    {
        
    }
}
