/*
 * Each frame, moves the object along its own forward and right axes using two named CnControls
 * input axes, and moves faster while Jump is held.
 */
using UnityEngine;

public class FlyCamera : MonoBehaviour
{

	[SerializeField]
	public string horizontalAxisMove = "Horizontal";
	[SerializeField]
	public string verticalAxisMove = "Vertical";

	void Start()
	{

	}

	void Update()
	{
		float forw = CnControls.CnInputManager.GetAxis(verticalAxisMove);
		float sideways = CnControls.CnInputManager.GetAxis(horizontalAxisMove);

		if (CnControls.CnInputManager.GetButton("Jump"))
		{
			// While Jump is held, a full axis value of 1 moves 30 units per frame instead of 1.
			forw *= 30;
			sideways *= 30;
		}

		transform.position += transform.forward * forw + transform.right * sideways;
	}
}
