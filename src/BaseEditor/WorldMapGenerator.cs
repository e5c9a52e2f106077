/*
 * Editor-side settings for a segmented world map: the scene folder and XML output path, an
 * inspector toggle, a list of scene objects, a segment scale and a list of WorldSegment entries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using GALMEZA.Patterns;
using UnityEngine;

namespace BaseEditor
{
    [ExecuteInEditMode]
    public class WorldMapGenerator : MonoBehaviour
    {
        public const string path = "Assets/_Scenes/WorldMap/";
        public const string savePath = "Assets/StreamingAssets/globalMap.xml";
        [SerializeField] private bool generateMap;
        [SerializeField] private List<GameObject> woldGameObjects = new List<GameObject>();
        public int segmentScale = 100;
        private List<WorldSegment> worldSegments = new List<WorldSegment>();
    }
}
