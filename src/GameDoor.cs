/*
 * A door that can be used: each Use flips its open state, plays a random clip from closeOpenClips,
 * and sets the collider's trigger flag and the animator's "isOpen" bool from the new state.
 */
using UnityEngine;
using GameItems;

public class GameDoor : InteractableBase
{
	[SerializeField]
	private AudioClip[] closeOpenClips;
	[SerializeField]
	private AudioSource source;
	private bool isOpen=false;
	[SerializeField]
	private Animator _anim;
	#region implemented abstract members of InteractableBase
	public override void Use ()
	{
		SwapOpen();
	}

	private void SwapOpen()
    {
        isOpen = !isOpen;
	    // Random.Range with int arguments excludes the upper bound, so any clip index from 0 to
	    // Length - 1 can be picked; the array must not be empty.
	    source.PlayOneShot(closeOpenClips[Random.Range(0, closeOpenClips.Length)]);
		this.GetComponent<BoxCollider>().isTrigger = !isOpen;
		_anim.SetBool("isOpen",!isOpen);
	}
	public override UnityEngine.GameObject icon {
		get;
		set;
	}

	public override string path {
		get {
			// A null path means this object has no icon path to offer.
			return null;
		}
	}
    public override bool canInteract
    {
        get
        {
            return true;
        }
    }
	#endregion

}
