/*
 * Moves an arrow in one of two ways. Launch hands it to physics: the Rigidbody turns non-kinematic
 * and gets an impulse along the chosen local axis. The Flying coroutine then pulls the front down
 * and the back backward each frame, turning up along the velocity so the tip follows the arc.
 * LaunchToTarget instead moves the transform along a raised curve toward a target, then damages
 * the target object, sticks to it and returns to SmartPool after 5 seconds.
 */
using UnityEngine;
using System.Collections;
using GameItems;

[RequireComponent (typeof(Rigidbody))]
public class ArrowScript : MonoBehaviour
{
    public float launchForce = 10.0F;
    public Transform back;
    public Transform front;
    public float gravity;
    public float forceBack;
    Rigidbody rb;
    enum Axis
    {
        X,
        Y,
        Z
    }
    [SerializeField]
    readonly Axis axis = Axis.Y;

    Rigidbody _Rigidbody
    {
        get { return rb ?? (rb = GetComponent<Rigidbody> ()); }
        set { rb = value; }
    }

    IEnumerator _flying;

    bool _inAir = false;

    float time;

    [SerializeField]
    private TrailRenderer trailRenderer;
    public void Launch()
    {

        trailRenderer.enabled = true;
        _Rigidbody.isKinematic = false;
        switch (axis)
        {
            case Axis.X:
                _Rigidbody.AddForce(transform.right * launchForce, ForceMode.Impulse);
                break;
            case Axis.Y:
                _Rigidbody.AddForce(transform.up * launchForce, ForceMode.Impulse);
                break;
            case Axis.Z:
                _Rigidbody.AddForce(transform.forward * launchForce, ForceMode.Impulse);
                break;
        }

        _inAir = true;
        _flying = Flying();
        StartCoroutine(_flying);

    }

    [SerializeField]
    Transform _transform;

    public void LaunchToTarget(Transform _target, EnviromentObject eo)
    {
        
        trailRenderer.enabled = true;
        _flying = FollowTarget(_target, eo);
        StartCoroutine(_flying);
    }

    IEnumerator _follow;
    [SerializeField]
    Vector3 _delta;
    [SerializeField]
    float _startMagnitude;
    [SerializeField]
    float _magnitude;

    IEnumerator FollowTarget(Transform _target, EnviromentObject eo)
    {
        if (!_transform)
            _transform = transform;
        // Distance at the start, so progress can be measured as _magnitude / _startMagnitude.
        _startMagnitude = Vector3.Distance(_transform.position, _target.position);
        while (true)
        {
            _magnitude = Vector3.Distance(_transform.position, _target.position);
            // Within 3 units counts as a hit: the arrow stops, hides its trail and parents to the
            // target so it moves with it.
            if (_magnitude < 3)
            {

                trailRenderer.enabled = false;
                Invoke ("Despawn", 5f);
                eo.GetDamage (15, DamageType.Creep, PlayerStats.instance.transform);
                _transform.parent = _target;
                break;
            }
            // Bends the path into an arc. At the start the ratio is 1 and sin(pi) is 0; halfway it
            // is 0.5 and the offset is -3, tilting up downward so the move below climbs.
            _delta.y = -Mathf.Sin(Mathf.PI*_magnitude / _startMagnitude) * 3.0f;
            Debug.Log("follow NOW");
            _transform.up = Vector3.Normalize(_transform.position - _target.position + _delta);
            // Moves along local -up, toward the target plus the offset, at launchForce units per
            // second.
            _transform.Translate(0, -1.0f * launchForce * Time.deltaTime, 0);
            yield return null;
        }
        
    }


    IEnumerator Flying()
    {
        time = Time.time;
        while (_inAir)
        {
            // Both forces are scaled by deltaTime and use Acceleration mode, so the arrow's mass
            // does not change them.
            _Rigidbody.AddForceAtPosition(Vector3.down * gravity * Time.deltaTime, front.position, ForceMode.Acceleration);
            
            _Rigidbody.AddForceAtPosition((-transform.forward) * forceBack * Time.deltaTime, back.position, ForceMode.Acceleration);

            yield return null;
            transform.up = _Rigidbody.velocity.normalized;
        }
    }
    void Despawn()
    {
        SmartPool.Instance.Despawn (this.gameObject);
    }
}
