/*
 * Provides toggles, each flipping its own bool field and applying it to the sky dome and sun
 * controller, the water, the canvases, the terrain renderers or the location object. A slider
 * handler writes the sky cycle hour, and the admin canvas starts hidden on Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using CnControls;

public class FPSTEST : MonoBehaviour {
    [SerializeField]
    private GameObject skyDome;
    [SerializeField]
    private MonoBehaviour sunControlelr;
    [SerializeField]
    private GameObject water;
    [SerializeField]
    private GameObject[] canvases;
    [SerializeField]
    private Renderer[] terrains;

    [SerializeField]
    private GameObject location;
    private GameObject locatio2n;




    #region AdminCanvas
    [SerializeField]
    private GameObject Admincanvas;


    #endregion AdminCanvas

    /// <summary>
    /// The flags track state on their own and never read the objects back, so the first call to
    /// each toggle always turns its objects off.
    /// </summary>
    private bool skyState = true;
    private bool waterState = true;
    private bool canvaseState = true;
    private bool terRendererState = true;
    private bool locationState = true;

    void Awake()
    {
        Admincanvas.SetActive(false);
    }

    public void SetTimeOfDay(Slider slider)
    {
        TOD_Sky.Instance.Cycle.Hour = slider.value;
    }

    /// <summary>
    /// Flips the object's own activeSelf, so unlike the other toggles it keeps no state field.
    /// </summary>
    public void SwapActive(GameObject go)
    {
        go.SetActive(!go.activeSelf);
    }

    public void SwapSkyEnable()
    {
        skyState = !skyState;
        skyDome.SetActive(skyState);
        // The sun controller component is enabled and disabled together with the dome, so both
        // follow skyState.
        sunControlelr.enabled = skyState;
    }

    public void SwapWaterEnable()
    {
        waterState = !waterState;
        water.SetActive(waterState);

    }

    public void SwapCanvases()
    {
        canvaseState = !canvaseState;
        foreach (var canvas in canvases)
        {
            canvas.SetActive(canvaseState);
        }
    }

    public void SwapTerrains()
    {
        terRendererState = !terRendererState;
        // Only the Renderer components are toggled, not their GameObjects, so anything else on
        // those objects keeps running.
        foreach (var terr in terrains)
        {
            terr.enabled = terRendererState;
        }

    }

    public void SwapLocation()
    {
        locationState = !locationState;
        // When no location was assigned in the inspector, it is found by name once and kept in the
        // field for later calls.
        if (location == null)
            location = GameObject.Find("Location");
        location.SetActive(locationState);
    }
}
