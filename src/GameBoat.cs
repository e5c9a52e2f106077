/*
 * A boat the player boards by interacting: Use toggles seating, parenting the player to the seat,
 * making its rigidbody kinematic, freezing its animator and raising OnBoatSeat. While seated, Move
 * drives the boat's CharacterController, taking new input at most once per freq seconds and
 * letting the stored motion decay by density on each call. FixedUpdate sways the boat about its z
 * axis by multiBoat.
 */
using UnityEngine;
using GameItems;
using Control;

public class GameBoat : InteractableBase
{
    #region Properties
    public override float interactTime { get { return 1f; } }

    public override bool canInteract { get { return true; } }

    public override GameObject icon { get; set; } 
    public override string path { get { return IconPath.BoatIcon.ToString(); } }

    #endregion Properties

    #region Attributes

    [SerializeField]
    private readonly float density = 1.03f;

    [SerializeField]
    private readonly float freq = 2f;

    [SerializeField]
    private CharacterController cc;

    [SerializeField]
    private Transform seatPosition;

    private bool state;

    private float lastInputTime = 0;

    private Vector3 translation;

    public float multiBoat = 0.0f;

    public static event GALMEZA.Patterns.BoolHandler OnBoatSeat = (state) => { };

    #endregion Attributes

    #region UnityMethods

    private void FixedUpdate()
    {
        transform.Rotate(0, 0, Mathf.Cos(Time.time) * multiBoat);
    }
    #endregion UnityMethods

    public override void Use()
    {
        Seat();
    }

    #region Methods
    private void Seat()                                                 // Посадка игрока в лодку
    {
        // The same call boards and leaves; on leaving the player is placed one unit above the seat
        // and unparented.
        state = !state;
        OnBoatSeat(state);
        cc.enabled = state;
        ThirdPersonUserControl.instance.transform.position = state ? seatPosition.position : seatPosition.position + Vector3.up * 1f;
        ThirdPersonUserControl.instance.transform.SetParent(state ? seatPosition : null);
        ThirdPersonUserControl.instance.m_Boat = state ? this : null;
        ThirdPersonUserControl.instance.GetComponent<Rigidbody>().isKinematic = state;
        ThirdPersonUserControl.instance.m_Character.m_Animator.speed = state ? 0 : 1;
    }

    public void Move(Vector3 translate)                                 // Движение плота
    {
        // Input is divided by 3 and becomes the new translation only after freq seconds since the
        // last accepted input; with freq 2, input one second after the last is ignored and the
        // old, decaying motion continues.
        translate /= 3;
        if ((lastInputTime + freq) < Time.timeSinceLevelLoad)
        {
            Debug.Log("Set Translation");
            lastInputTime = Time.timeSinceLevelLoad;
            translation = translate;
        }
        cc.Move(translation.z * transform.forward);

        // translation.z moves the boat along its forward axis and translation.x turns it about
        // world Y by twice that value per call.
        transform.Rotate(0, translation.x * 2, 0, Space.World);


        // The boat is pulled back to a water height of 0 in the TutorialEvolve scene and 10
        // elsewhere; while above that height the stored motion is also cut to a fifth.
        if (Application.loadedLevelName == "TutorialEvolve")
        {
            if (transform.position.y > 0.01f)
                translation /= 5;
            if (transform.position.y != 0)
                cc.Move(-Vector3.up * transform.position.y);
        }
        else
        {
            if (transform.position.y > 10.01f)
                translation /= 5;
            if (transform.position.y != 10.0f)
                cc.Move(-Vector3.up * (transform.position.y - 10));
        }

        // Dividing by density 1.03 each call shrinks the motion by about 3 percent per call until
        // new input replaces it.
        if (translation != Vector3.zero)
        translation /= density; 
    }

    #endregion Methods
}
