using CnControls;
using UnityEngine;
using GALMEZA.Patterns;

namespace Control
{
    [RequireComponent(typeof(ThirdPersonCharacter))]
    public class ThirdPersonUserControl : MonoBehaviour
    {
		#region "prefs"
		public static ThirdPersonUserControl instance;
		public GameBoat m_Boat;
		[SerializeField] private Transform m_CameraAxis;
		[SerializeField] private Transform FPCamera;
		private Vector3 m_CamForward;
		private Vector3 m_Move;
        private bool m_Jump;

		[SerializeField] private bool crouching;
		[SerializeField] private bool swim;

		private float _moveV;
		private float _moveH;
		private float _camH;
        public float _camV;


		[SerializeField]
		private bool isDebug;

		[SerializeField]
		[Header("Move Axis")]
		public string horizontalAxisMove = "Horizontal";
		[SerializeField]
		public string verticalAxisMove = "Vertical";

		[SerializeField]
		[Header("Rotate Axis")]
		public string horizontalAxisCamera = "MouseTouchX";
		[SerializeField]
		public string verticalAxisCamera = "MouseTouchY";

        public ThirdPersonCharacter m_Character { get; private set;}

		[Tooltip("Camera Angles")]
		[SerializeField]
		private Vector2 cameraMinMaxAngle = new Vector2(-45, 60);

        [SerializeField]
		public float Sensetivity = 1f;
        [SerializeField]
        private bool run = true;
		#endregion

        // Awake Method
        void Awake()
        {
            instance = this;
        }

		void Start()
		{
            if (!m_Character)
            {
                m_Character = GetComponent<ThirdPersonCharacter>();
            }
            // Non-kinematic so velocity and forces from the character take effect.
            GetComponent<Rigidbody>().isKinematic = false;
		}

        // control subscribe methods
        void OnEnable()
        {
            UserControl.onSetSwim += SetSwim;
            UserControl.onChangeSensetivity += SetSensetivity;
            UserControl.onSetRun += SetRun;
            UserControl.onSetCrouch += SetCrouch;
        }

        // control unsubscribe methods 
        void OnDisable()
        {
            // Must remove exactly the handlers OnEnable added.
            UserControl.onSetSwim -= SetSwim;
            UserControl.onSetRun -= SetRun;
            UserControl.onChangeSensetivity -= SetSensetivity;
            UserControl.onSetCrouch -= SetCrouch;
        }


        // Set Sensetivity to Camera
		public void SetSensetivity(int value)
		{
			Sensetivity = value;
		}

        public void SetSwim(bool state)
        {
            swim = state;
        }

        public void SetRun(bool state)
        {
            run = state;

            // Walking halves speed twice over: this multiplier scales root motion and FixedUpdate
            // also halves the input.
            m_Character.m_MoveSpeedMultiplier = state ? 1 : 0.5f;
        }

        public void SetCrouch(bool state)
        {
			crouching = state;
			if (crouching){
				// Calls must alternate; two crouch calls in a row halve the camera offset twice.
				SimpleFollow.instance.deltaPosition.y /= 2;
			}else{
				SimpleFollow.instance.deltaPosition.y *= 2;
			}
        }

        void Update()
        {
			if (!m_Jump)
            {
                // Read each frame (a press shows only in its frame) and latched until the next
                // physics step consumes it, so a press isn't overwritten by a later frame without one.
                m_Jump = CnInputManager.GetButtonDown("Jump");
            }
        }

        void FixedUpdate()
        {
			_moveV = CnInputManager.GetAxis( verticalAxisMove);     // vertical for Move
			_moveH = CnInputManager.GetAxis(horizontalAxisMove);    // horizontal for Move
			// Pitch accumulates; yaw is a per-step delta added to the camera axis.
			_camV -= CnInputManager.GetAxis( verticalAxisCamera) * Sensetivity * Time.deltaTime;     // vertical for Camera Rotate
			_camH = CnInputManager.GetAxis( horizontalAxisCamera) * Sensetivity * Time.deltaTime;    // horizontal for Camera Rotate

			if (isDebug)
			{
				Debug.LogWarning(string.Format("MOVE  _moveH = {0} ; _moveV = {1}", _moveH, _moveV));
				Debug.LogWarning(string.Format("1  camHorizontal = {0} ; camVertical = {1}", _camH, _camV));
				Debug.LogWarning(string.Format("2  camHorizontal = {0} ; camVertical = {1}", CnInputManager.GetAxis(horizontalAxisCamera), CnInputManager.GetAxis(verticalAxisCamera)));
			}


			// Need to clamp x rotate angle
			_camV = Mathf.Clamp(_camV, cameraMinMaxAngle.x, cameraMinMaxAngle.y);

            // ***Camera rotation***
            // Character must to be always in forward direction
            transform.rotation = Quaternion.Euler(0, m_CameraAxis.rotation.eulerAngles.y + _camH, 0);

            // Camera must to rotate by user angle
            m_CameraAxis.rotation = Quaternion.Euler(_camV, m_CameraAxis.rotation.eulerAngles.y + _camH, 0);

            // ***Character move relative to camera look position***

            if (m_CameraAxis != null && m_Boat == null)
            {
				m_Move = _moveV * transform.forward + _moveH * transform.right;
            } else{
                // camera not set; simple world relative axes
				m_Move = _moveV * Vector3.forward + _moveH * Vector3.right;
            }

			// The boat gets raw input with no run scaling, crouch or jump.
			if (m_Boat != null)
			{
				m_Boat.Move(m_Move);
			}else{
				m_Character.Move(m_Move * (run ? 1 : 0.5f),crouching, m_Jump, swim);
			}
            // Jump is consumed each step whether or not it was acted on.
            m_Jump = false;

        }
    }
}
