/*
 * Inspector checkboxes act as one-shot buttons, in edit mode too: ticking one rewrites the shadow
 * and reflection-probe settings on every Renderer under this object, and then the flag clears
 * itself.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class DisableShadows : MonoBehaviour {

    public bool disableShadows;
    public bool enableShadows;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (disableShadows)
        {
            // The flag is cleared first so the bulk change runs once each time the box is ticked,
            // not every frame.
            disableShadows = false;
            foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
            {
                r.shadowCastingMode = ShadowCastingMode.Off;
                r.receiveShadows = false;
                r.reflectionProbeUsage = ReflectionProbeUsage.Off;
            }

        }

        if (enableShadows)
        {
            enableShadows = false;
            foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
            {
                r.shadowCastingMode = ShadowCastingMode.On;
                r.receiveShadows = true;
                r.reflectionProbeUsage = ReflectionProbeUsage.Simple;
            }
        }
	}
}
