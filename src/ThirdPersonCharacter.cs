using CnControls;
using UnityEngine;

[RequireComponent(typeof (Rigidbody))] [RequireComponent(typeof (CapsuleCollider))]
public class ThirdPersonCharacter : MonoBehaviour
{

    const float k_Half = 0.5f;
    Rigidbody m_Rigidbody;
    [SerializeField] public Animator m_Animator { get; private set; }
    bool m_IsGrounded;
    float m_OrigGroundCheckDistance;
    float m_TurnAmount;
    float m_ForwardAmount;
    Vector3 m_GroundNormal;
    float m_CapsuleHeight;
    Vector3 m_CapsuleCenter;
    CapsuleCollider m_Capsule;
    bool m_Crouching;
    bool m_IsSwim;
    
    [SerializeField] float m_MovingTurnSpeed = 360;
    [SerializeField] float m_StationaryTurnSpeed = 180;
    [SerializeField] float m_JumpPower = 12f;
    [Range(1f, 4f)][SerializeField] float m_GravityMultiplier = 2f;
    [SerializeField] float m_RunCycleLegOffset = 0.2f; //specific to the character in sample assets, will need to be modified to work with others
    [SerializeField] public float m_MoveSpeedMultiplier = 1f;
    [SerializeField] float m_AnimSpeedMultiplier = 1f;
    [SerializeField] float m_GroundCheckDistance = 0.1f;
	[SerializeField] float m_stepOffset = 0.2f;

    private bool isCheck = true;

    private float delay = 0.6f;
    private float nextStepTime = 1;

    private int oldLeg = 0;
    private int newLeg = 0;

    public AudioSource _audioSource;
    public AudioClip[] leftRightSound;

    void Start()
    {
        m_Animator = GetComponent<Animator>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Capsule = GetComponent<CapsuleCollider>();
        m_CapsuleHeight = m_Capsule.height;
        m_CapsuleCenter = m_Capsule.center;

        // Physics may not rotate the body; yaw is set through the transform.
        m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        m_OrigGroundCheckDistance = m_GroundCheckDistance;
    }


    public void Move(Vector3 move, bool crouch, bool jump, bool swim)
    {
            m_IsSwim = swim;
            move = transform.InverseTransformDirection(move);
            CheckGroundStatus();
            m_TurnAmount = move.x;
            m_ForwardAmount = move.z;

            ApplyExtraTurnRotation();

            if (m_IsGrounded)
            {
                HandleGroundedMovement(crouch, jump);
            }

            else
            {
                HandleAirborneMovement();
            }

            ScaleCapsuleForCrouching(crouch);
            PreventStandingInLowHeadroom();

        // send input and other state parameters to the animator
        UpdateAnimator(move);


    }
    void ScaleCapsuleForCrouching(bool crouch)
    {
        if (m_IsGrounded && crouch != false)
        {
            // Halves the current height and center once; this guard stops repeated halving.
            if (m_Crouching) return;
            m_Capsule.height = m_Capsule.height /2;
            m_Capsule.center = m_Capsule.center/2;
            m_Crouching = true;
        }
        else
        {
            Ray crouchRay = new Ray(m_Rigidbody.position + Vector3.up * m_Capsule.radius * k_Half, Vector3.up);
            float crouchRayLength = m_CapsuleHeight - m_Capsule.radius * k_Half;
            // Upward sphere cast from the feet to full standing height; any hit keeps the
            // character crouched with the capsule unchanged.
            if (Physics.SphereCast(crouchRay, m_Capsule.radius * k_Half, crouchRayLength, ~0, QueryTriggerInteraction.Ignore))
            {
                m_Crouching = true;
                return;
            }
            // Shortened and raised by the step offset. Height 1.8, center 0.9, offset 0.2 give
            // height 1.6, center 1.1, so the bottom sits 0.3 above the origin and small steps pass
            // under it.
            m_Capsule.height = m_CapsuleHeight - m_stepOffset;
            m_Capsule.center = m_CapsuleCenter + Vector3.up * m_stepOffset;
            m_Crouching = false;
        }
    }

    void PreventStandingInLowHeadroom()
    {
        // prevent standing up in crouch-only zones
        if (!m_Crouching)
        {
            // Same cast as the stand-up check, but only sets the flag; the capsule keeps its size.
            Ray crouchRay = new Ray(m_Rigidbody.position + Vector3.up * m_Capsule.radius * k_Half, Vector3.up);
            float crouchRayLength = m_CapsuleHeight - m_Capsule.radius * k_Half;
            if (Physics.SphereCast(crouchRay, m_Capsule.radius * k_Half, crouchRayLength, ~0, QueryTriggerInteraction.Ignore))
            {
                m_Crouching = true;
            }
        }
    }

    void UpdateAnimator(Vector3 move)
    {
        // update the animator parameters
        m_Animator.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);
        m_Animator.SetFloat("Turn", m_TurnAmount, 0.1f, Time.deltaTime);
        m_Animator.SetBool("Crouch", m_Crouching);
        m_Animator.SetBool("OnGround", m_IsGrounded);
        if (!m_IsGrounded)
        {
            m_Animator.SetFloat("Jump", m_Rigidbody.velocity.y);
        }

        m_Animator.SetBool("Swim", m_IsSwim);

        // calculate which leg is behind, so as to leave that leg trailing in the jump animation
        // (This code is reliant on the specific run cycle offset in our animations,
        // and assumes one leg passes the other at the normalized clip times of 0.0 and 0.5)
        float runCycle = Mathf.Repeat(m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime + m_RunCycleLegOffset, 1);
        // Sign picks the trailing leg by half of the run cycle, scaled by forward amount; this
        // value also feeds the step timing.
        float jumpLeg = (runCycle < k_Half ? 1 : -1) * m_ForwardAmount;

        playStepSound(jumpLeg);

        if (m_IsGrounded)
        {
            m_Animator.SetFloat("JumpLeg", jumpLeg);
        }

        // the anim speed multiplier allows the overall speed of walking/running to be tweaked in the inspector,
        // which affects the movement speed because of the root motion.
        if (m_IsGrounded && move.magnitude > 0)
        {
            m_Animator.speed = m_AnimSpeedMultiplier;
        }
        else
        {
            // but we don't want to use that while airborne
            m_Animator.speed = 1;
        }
    }

    public void playStepSound(float runCycle)
    {
        if (!m_IsSwim)
        {
            newLeg = runCycle < k_Half ? 1 : 0;
            if (newLeg != oldLeg)
            {
                // Accepts at most one leg change per delay (0.6 s).
                if (Time.time > nextStepTime)
                {
                    nextStepTime = Time.time + delay;
                }
            }
        }
    }


    void HandleAirborneMovement()
    {
        // apply extra gravity from multiplier:
        Vector3 extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
        // Only the extra part of gravity is added; with multiplier 2 the body falls at 2 g.
        m_Rigidbody.AddForce(extraGravityForce);

        // While rising the check reaches only 0.01, so the ground just left isn't found again;
        // falling restores the original distance.
        m_GroundCheckDistance = m_Rigidbody.velocity.y < 0 ? m_OrigGroundCheckDistance : 0.01f;
    }


    void HandleGroundedMovement(bool crouch, bool jump)
    {
        // check whether conditions are right to allow a jump:
        if (jump && !crouch  )
        {
            // jump!
            if(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Grounded"))
            {
				// VelocityChange ignores mass: 12 adds 12 units per second upward at once.
				m_Rigidbody.AddForce(Vector3.up * m_JumpPower, ForceMode.VelocityChange);
                m_IsGrounded = false;
                m_Animator.applyRootMotion = false;
                m_GroundCheckDistance = 0.1f;
                // Ground checks pause for 0.2 s so take-off isn't undone; Invoke finds GroundOff
                // by name.
                isCheck = false;
                Invoke("GroundOff", 0.2f);
            }
        }
    }

    void GroundOff()
    {
        isCheck = true;
    }

	void ApplyExtraTurnRotation()
	{
		// help the character turn faster (this is in addition to root rotation in the animation)
		float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
		transform.Rotate(0, m_TurnAmount*turnSpeed*Time.deltaTime, 0);
	}

    public void OnAnimatorMove()
    {
		// we implement this function to override the default root motion.
		// this allows us to modify the positional speed before it's applied.
		if (m_IsGrounded && Time.deltaTime > 0)
		{
            Vector3 v = (m_Animator.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;

			// we preserve the existing y part of the current velocity.
			v.y = m_Rigidbody.velocity.y;
			m_Rigidbody.velocity = v;
		}
    }

	void CheckGroundStatus()
	{
        if (!isCheck)
            return;

        m_IsGrounded = false;
        m_GroundNormal = Vector3.up;
		m_Animator.applyRootMotion = false;
		
		RaycastHit[] hit;


        hit = Physics.SphereCastAll(transform.position + Vector3.up * 0.1f, m_Capsule.radius,Vector3.down, m_GroundCheckDistance);
		for (int i = 0; i < hit.Length; i++)
		{
			// Triggers and the own capsule are skipped; the first other hit counts as ground.
			if (!hit[i].collider.isTrigger && hit[i].collider != m_Capsule)
			{
				m_GroundNormal = hit[i].normal;
				m_IsGrounded = true;
                m_Animator.applyRootMotion = true;
				break;
			}
		}

		// Ray from stepOffset + 0.4 above the origin down to the origin (0.6 with defaults). A
		// non-trigger hit snaps the body onto it and zeroes vertical speed, lifting it onto low
		// ledges.
		RaycastHit[] detectStep = Physics.RaycastAll(transform.position + Vector3.up * m_stepOffset + Vector3.up * 0.4f, Vector3.down, m_stepOffset + 0.4f);
		for (int j = detectStep.Length - 1; j >= 0; j--)
		{
			if (!detectStep[j].collider.isTrigger)
			{
				transform.position = detectStep[j].point;
				m_Rigidbody.velocity = new Vector3(m_Rigidbody.velocity.x, 0, m_Rigidbody.velocity.z);
				break;
			}
		}
	
	}
}
