// Stand-in for Unity's standard-assets image effect ColorCorrectionCurves: a camera component with no rendering.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : MonoBehaviour { }
}
