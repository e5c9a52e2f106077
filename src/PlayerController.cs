/*
 * Moves a first-person character through a CharacterController using CnControls virtual axes and
 * buttons, and drives an optional Animator and audio. Each Update checks grounding, sends speeds
 * to the animator, handles jumping and gravity, turns the body and camera, and then moves the
 * controller. Grounding comes from the controller when AnimatorUsed is set, and from a downward
 * ray otherwise. UI toggles call SetRun and SetCrouch, and updateSens copies a global sensitivity.
 * Start must cache the main camera before the first Update, because Update writes to its rotation.
 */
using UnityEngine;
using CnControls;

[RequireComponent(typeof(AudioSource))]
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Normalized run-cycle point that splits which leg leads, used by UpdateAnimator to pick the
    /// trailing leg.
    /// </summary>
    const float k_Half = 0.5f;
    public bool SimulatePhysics;

    [SerializeField]
    public bool walking;
    [SerializeField]
    public bool crouching;
    [SerializeField]
    public bool swiming;

    [SerializeField]
    float walkSpeed;
    [SerializeField]
    float runSpeed;
    [SerializeField][Range(0f, 1f)]
    float runstepLenghten;
    [SerializeField]
    float jumpSpeed;
    [SerializeField]
    float stickToGroundForce;
    [SerializeField]
    float _gravityMultiplier;
    /// <summary>
    /// Gap added past the current step cycle to schedule the next footstep in ProgressStepCycle.
    /// </summary>
    float _stepInterval;


    AudioClip[] _footstepSounds;
    AudioClip _jumpSound;
    AudioClip _landSound;

    [SerializeField]
    private float rayToGroundLenght = 0.3f;


    //Character Animation items
    public bool AnimatorUsed =true;


    Camera firstPersonCamera;


    /// <summary>
    /// Only the y component is used: it holds vertical speed, set to jumpSpeed on a jump and
    /// lowered by gravity while airborne.
    /// </summary>
    Vector3 _moveDir = Vector3.zero;
    bool _jump;
    float _yRotation;
    public CharacterController characterController;
    bool _previouslyGrounded;
    Vector3 _originalCameraPosition;
    float _stepCycle;
    float _nextStep;

    [SerializeField]
    Rigidbody _rigidBody;


    //Анимация
    public Animator m_Animator;
    private float forwardSpeed;
    private float sideSpeed;

    /// <summary>
    /// verticalRotation builds up pitch across frames and is clamped in Update; horizontalRotation
    /// is a per-frame yaw delta replaced on each GetInput.
    /// </summary>
    private float verticalRotation;
    private float horizontalRotation;
    public float minY = -60, maxY = 60, sensX = 10, sensY = 10;
    bool my_isGrounded;
    AudioSource audioSource;

#region Accessors
    /// <summary>
    /// Searches this object, then its parents, then its children, and caches the first controller
    /// it finds; it returns null if none exists, and Update then calls Move on it.
    /// </summary>
    private CharacterController _characterController
    {
        get {
            if (characterController == null)
            {
                characterController = GetComponent<CharacterController>();
            }
            if (characterController == null)
            {
                characterController = GetComponentInParent<CharacterController>();
            }
            if (characterController == null)
            {
                characterController = GetComponentInChildren<CharacterController>();
            }
            return characterController;
        }
        set {
            characterController = value;
        }
    }

    /// <summary>
    /// Looked up only on this GameObject; UpdateAnimator reads its vertical velocity while
    /// airborne.
    /// </summary>
    private Rigidbody rigidBody
    {
        get
        {
            if (_rigidBody == null)
            {
                _rigidBody = GetComponent<Rigidbody>();
            }
            return _rigidBody;
        }
        set
        {
            _rigidBody = value;
        }
    }

    private AudioSource _audioSource
    {
        get
        {
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }
            return audioSource;
        }
        set 
        {
            audioSource = value;
        }
    }

#endregion


    void PlayLandingSound()
    {
        _audioSource.clip = _landSound;
        _audioSource.Play();
        // Pushes the next footstep half a cycle ahead so a step sound does not play right on top
        // of the landing sound.
        _nextStep = _stepCycle + .5f;
    }

    public void SetRun()
    {
        // Walking is the inverse of the run toggle; running lifts the tighter speed caps in
        // GetInput.
        walking = !InterfaceController.Instance.runToggle.isOn;
    }

    public void SetCrouch()
    {
        crouching = InterfaceController.Instance.crouchToggle.isOn;
        if (crouching)
        {
            // Halving and doubling cancel only when on and off calls alternate; for example, 1.6
            // becomes 0.8 on crouch and 1.6 again on stand.
            SimpleFollow.instance.deltaPosition.y = SimpleFollow.instance.deltaPosition.y / 2;
        }
        else
        {
            SimpleFollow.instance.deltaPosition.y = SimpleFollow.instance.deltaPosition.y * 2;
        }

        if (AnimatorUsed)
        {
            m_Animator.SetBool("Crouch", crouching);
        }
    }

    private void GetInput()
    {
        // Axes are scaled by walkSpeed and then capped; with walkSpeed 12 and full forward input,
        // 12 is clamped to 10, or to 5 while walking or swimming.
        forwardSpeed = CnInputManager.GetAxis("Vertical") * walkSpeed;
        sideSpeed = CnInputManager.GetAxis("Horizontal") * walkSpeed;
        // Both look axes use sensX; updateSens keeps sensX and sensY equal. Pitch builds up over
        // frames, while yaw is only this frame's delta.
        verticalRotation -= CnInputManager.GetAxis("MouseTouchY")  * sensX * Time.deltaTime;
        horizontalRotation = CnInputManager.GetAxis("MouseTouchX") * sensX * Time.deltaTime;
        forwardSpeed = Mathf.Clamp(forwardSpeed, -8.5f,10);
        sideSpeed = Mathf.Clamp(sideSpeed, -5,5f);

        // Walking and swimming share the same slower caps.
        if (walking || swiming)
        {
            forwardSpeed = Mathf.Clamp(forwardSpeed, -3, 5);
            sideSpeed = Mathf.Clamp(sideSpeed, -3, 3f);
        }
    }

    public void updateSens()
    {
        sensY = MySingleton.Instance.senstitivity;
        sensX = sensY;
    }

#region animator
    void CheckIsGrounded()
    {
        if (AnimatorUsed)
        {
            my_isGrounded = _characterController.isGrounded;
        }
        else
        {
            // The ray starts 0.1 units above the pivot so it begins above the ground surface; with
            // the default length of 0.3 it reaches 0.2 below the pivot.
            Ray groundRay = new Ray((m_Animator != null ? m_Animator.transform : transform).position + Vector3.up * 0.1f, Vector3.down);
            my_isGrounded = Physics.SphereCast(groundRay, 0.3f, rayToGroundLenght);
            my_isGrounded = Physics.Raycast(groundRay, rayToGroundLenght);
            Debug.DrawLine((m_Animator != null ? m_Animator.transform : transform).position + Vector3.up * 0.1f, transform.position + Vector3.down * rayToGroundLenght);
        }
    }

    [SerializeField]
    void UpdateAnimator()
    {
        if (m_Animator != null)
        {
            // Parameters are damped over 0.1 seconds, so they ease toward the new speeds.
            m_Animator.SetFloat("Forward", forwardSpeed, 0.1f, Time.deltaTime);
            m_Animator.SetFloat("Turn", sideSpeed, 0.1f, Time.deltaTime);
            m_Animator.SetBool("OnGround", my_isGrounded);

            if (!my_isGrounded)
            {
                m_Animator.SetFloat("Jump", rigidBody.velocity.y);
            }

            // calculate which leg is behind, so as to leave that leg trailing in the jump animation
            // (This code is reliant on the specific run cycle offset in our animations,
            // and assumes one leg passes the other at the normalized clip times of 0.0 and 0.5)
            float runCycle = Mathf.Repeat(m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 1.0f);
            // For example, runCycle 0.3 gives +forwardSpeed and 0.7 gives -forwardSpeed; the sign
            // picks the trailing leg.
            float jumpLeg = (runCycle < k_Half ? 1 : -1) * forwardSpeed;

            if (my_isGrounded){
                m_Animator.SetFloat("JumpLeg", jumpLeg);
            }
        }

    }


#endregion
    // Use this for initialization
    void Start()
    {
        firstPersonCamera = Camera.main;
        // Camera.main must exist here; without a camera tagged as main, this line throws.
        _originalCameraPosition = firstPersonCamera.transform.localPosition;
        _stepCycle = 0f;
        _nextStep = _stepCycle / 2f;
    }

    // Update is called once per frame
    void Update()
    {
        CheckIsGrounded();
        UpdateAnimator();


        Vector3 movePow = Vector3.zero;

        // Input is read only while grounded, so forwardSpeed and sideSpeed keep their last
        // grounded values in the air.
        if (my_isGrounded)
        {
            if (!_jump)
            {
                // A jump press is latched until grounded handling uses it.
                _jump = CnInputManager.GetButtonDown("Jump");
            }

            if (_jump)
            {
                _moveDir.y = jumpSpeed;
                PlayJumpSound();
                _jump = false;
            }
            GetInput();
        }
        else
        {
            if (AnimatorUsed)movePow = Vector3.forward * forwardSpeed;
            // Gravity builds up each airborne frame; for example, -9.81 with a multiplier of 2 and
            // a deltaTime of 0.02 subtracts about 0.39.
            _moveDir += Physics.gravity * _gravityMultiplier * Time.deltaTime;
        }


        if (_previouslyGrounded != my_isGrounded)
        {
            _previouslyGrounded = my_isGrounded;
        }

        if (!_previouslyGrounded && my_isGrounded)
        {
            PlayLandingSound();
            // Landing clears the vertical speed that built up while falling.
            _moveDir.y = 0f;
        }

        if(m_Animator != null){
            // Yaw turns the animator's transform, and the same delta is added to the camera's
            // local yaw.
            m_Animator.transform.Rotate(0f, horizontalRotation, 0f);//вращение игрока
        }
        verticalRotation = Mathf.Clamp(verticalRotation, minY, maxY);
        firstPersonCamera.transform.localRotation = Quaternion.Euler(verticalRotation, 
            firstPersonCamera.transform.localRotation.eulerAngles.y + horizontalRotation, 0); // вращение камеры по y

        if (!AnimatorUsed)
        {
            movePow += Vector3.right * sideSpeed + Vector3.up * _moveDir.y + Vector3.forward * forwardSpeed;
            // Turns the local-space move into world space using this transform's rotation.
            movePow = transform.rotation * movePow;
            _characterController.Move(movePow * Time.deltaTime);
        }
        else
        {
            movePow += Vector3.up * _moveDir.y;      //ВНИМЯТЕЛЬНО!!! : movePow уже умножен на скорость !!! 
            // In this branch, grounded forward and side speeds are not applied; only the airborne
            // forward part and the vertical speed move the controller.
            _characterController.Move(transform.rotation * movePow * Time.deltaTime);
        }
    }

    void PlayJumpSound()
    {
        _audioSource.clip = _jumpSound;
        _audioSource.Play();

    }

    /// <summary>
    /// The cycle grows by actual velocity plus a speed term; for example, velocity 4, speed 5 while
    /// walking, and a deltaTime of 0.02 add 0.18. When it passes _nextStep, a footstep plays and
    /// the next one is scheduled.
    /// </summary>
    private void ProgressStepCycle(float speed)
    {
        Vector3 moveSpeed = _characterController.velocity;
        if (moveSpeed.sqrMagnitude > 0)
        {
            if(sideSpeed/walkSpeed != 0 || forwardSpeed/sideSpeed != 0)
            {
                _stepCycle += (_characterController.velocity.magnitude + (speed * (walking?1f:runstepLenghten))) * Time.deltaTime;
            }
        }

        if (!(_stepCycle > _nextStep))
        {
            return;
        }

        _nextStep = _stepCycle + _stepInterval;

        PlayFootStepAudio();
    }

    private void PlayFootStepAudio()
    {
        if (!my_isGrounded)
        {
            return;
        }
        int n = 1;
        // Plays clip 1 and then swaps slots 0 and 1, so steps alternate between the first two
        // clips; the array needs at least two entries.
        audioSource.clip = _footstepSounds[n];
        audioSource.PlayOneShot(audioSource.clip);

        _footstepSounds[n] = _footstepSounds[0];
        _footstepSounds[0] = audioSource.clip;
    }


}
