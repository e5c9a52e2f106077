/*
 * While the player is inside the trigger, raises the parent 2 units at one unit per second, shows
 * the line, and every 1 to 5 seconds fires Expand on a random child Animator. On exit, the parent
 * is lowered back to its start height and the random triggers stop. Each trigger event stops the
 * running move coroutine before starting a new one, so the up and down moves never run together.
 */
using UnityEngine;
using System.Collections;

public class CubeMoover : MonoBehaviour
{
	[SerializeField]
	private LineRenderer line;
	[SerializeField]
	private Animator mianAnim;
	private Animator[] anims;

	private Vector3 oldPos;
	private Vector3 newPos;

	private Transform parentTrans;

	void Start()
	{
		anims = GetComponentsInChildren<Animator>();
		// The start height is captured once, so the target stays 2 units above the first position.
		oldPos = transform.parent.position;
		newPos = oldPos + Vector3.up * 2;
		parentTrans = transform.parent;
	}

	IEnumerator RandomSide()
	{
		while (true)
		{
			// Integer range excluding 6, so the wait is 1 to 5 whole seconds.
			yield return new WaitForSeconds(Random.Range(1, 6));
			anims[Random.Range(0, anims.Length)].SetTrigger("Expand");
		}
	}

	IEnumerator changePos;

	IEnumerator ChangePos(bool up)
	{
		line.enabled = up;
		mianAnim.enabled = true;
		if (up)
		{
			// The last step can go past the target by up to one frame's movement.
			while (parentTrans.position.y < newPos.y)
			{
				yield return null;
				parentTrans.position += Vector3.up * Time.deltaTime;
			}
		}
		else
		{
			while (parentTrans.position.y > oldPos.y)
			{
				yield return null;
				parentTrans.position -= Vector3.up * Time.deltaTime;
			}
		}

		yield return null;

		// Clearing the field marks that no move is in progress.
		changePos = null;
	}

	IEnumerator randomSide;

	void OnTriggerEnter(Collider collider)
	{
		if (collider.CompareTag("Player"))
		{
			if (changePos != null)
			{
				StopCoroutine(changePos);
				changePos = null;
			}
			changePos = ChangePos(true);
			StartCoroutine(changePos);

			if (randomSide != null)
			{
				StopCoroutine(randomSide);
				randomSide = null;
			}
			randomSide = RandomSide();
			StartCoroutine(randomSide);
		}
	}

	void OnTriggerExit(Collider collider)
	{
		if (collider.CompareTag("Player"))
		{
			if (changePos != null)
			{
				StopCoroutine(changePos);
				changePos = null;
			}
			changePos = ChangePos(false);
			StartCoroutine(changePos);

			if (randomSide != null)
			{
				StopCoroutine(randomSide);
				randomSide = null;
			}
		}
	}
}
