/*
 * Holds the arguments for the moving-icon effect and starts the effect: Init takes a pooled icon
 * under the canvas, hands it the destination, curve and timing, and returns it to the pool when it
 * reports arrival.
 */
using UnityEngine;
using UnityEngine.UI;

public class Effect2DMoveIconArgs : IEffect2DArgs
{
    /// <summary>
    /// Viewport units from 0 to 1, which IconDynamic multiplies by the canvas size.
    /// </summary>
    public Vector2 ViewportPosition;
    public MoveIconDestination dest;
    public Sprite Icon;

    public string Name
    {
        get
        {
            return "Move Icon";
        }
    }
}

public class Effect2DMoveIcon : MonoBehaviour {

    [SerializeField]
    private GameObject iconPrefab;

    [SerializeField]
    private RectTransform destination;

    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private AnimationCurve speed = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    [SerializeField]
    private float Duration = 1.0f;

    [SerializeField]
    private float ScaleFinish = 0.4f;

    public void Init(IEffect2DArgs args)
    {
        var icon = SmartPool.Instance.Spawn(iconPrefab, canvas.GetComponent<RectTransform>(), Vector3.one);
        var iconDinamic = icon.GetComponent<IconDynamic>();
        iconDinamic.Arrived += OnIconArrived;
        // Args must be an Effect2DMoveIconArgs, or this cast throws for any other IEffect2DArgs.
        iconDinamic.Init((Effect2DMoveIconArgs)args, destination, speed, canvas, Duration, ScaleFinish);
    }

    private void OnIconArrived (IconDynamic icon)
    {
        SmartPool.Instance.Despawn(icon.gameObject);
    }
}
