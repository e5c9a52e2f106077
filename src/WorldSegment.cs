/*
 * Serializable record of one rectangular block of segments and its bundle.
 */
using UnityEngine;

public class WorldSegment
{
    public string bundleName;
    public Vector3 root;
    public int x;
    public int z;

    /// <summary>
    /// Get-only, so XmlSerializer leaves it out; bundle "isle", x 2 and z 3 give "isle_2_3".
    /// </summary>
    public string name
    {
        get { return string.Format("{0}_{1}_{2}", bundleName, x, z); }
    }
}
