/*
 * A campfire that can be placed and switched on and off. While lit, it loses one life point per
 * second and is despawned to SmartPool when they run out. Objects with IWarmable that enter its
 * trigger are kept in warmableObjects, and every SetFire call passes the fire state to each of
 * them. The Burning coroutine starts anew on each OnEnable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameItems;

public class GameFire:InteractableBase, PlaceAble
{
	/// <summary>
	/// Every entry must have an IWarmable component, because SetFire calls Warm on GetComponent's
	/// result without a null check; the trigger handlers add only such objects.
	/// </summary>
	public List<GameObject> warmableObjects = new List<GameObject>();
	[SerializeField]
    private float lifePoints;
    [SerializeField]
    private float maxPoints = 600f;
	[SerializeField]
	private bool fire; 
	[SerializeField]
	private Renderer lifeMaterail;
	[SerializeField]
	private GameObject lifeIndicator;
	[SerializeField]
	private GameObject fireObject;
	[SerializeField]
	private Light light;
    [SerializeField]
    private AudioSource audio;
	[SerializeField]
	private Collider trigger;
	/// <summary>
	/// Runs while the object is active, started again on each enable (a respawn from the pool); when
	/// unlit it yields one frame per loop, so it idles without blocking.
	/// </summary>
	IEnumerator Burning()
	{
		Debug.LogWarning("Start ENUMER");
		while(true)
		{
			if(fire)
			{
				yield return new WaitForSeconds(1);
				lifePoints--;
                if (lifePoints <= 0)
                {
                    SmartPool.Instance.Despawn(this.gameObject);
                }
                if (lifeIndicator.activeSelf)
				{
                  
                    // The cutoff rises as life drains: with 300 of 600 points left it is 1 - 0.5 =
                    // 0.5, and at full life it is 0.
                    lifeMaterail.material.SetFloat("_Cutoff", 1-(lifePoints/ maxPoints));
				}
			}
			yield return null;
		}
	}

	void OnEnable()
	{
		StartCoroutine(Burning());
	}
	 
	/// <summary>
	/// Enables the trigger (canInteract follows it), lights the fire and refills life to maxPoints.
	/// </summary>
	public void Place()
	{
		trigger.enabled=true;
		SetFire(true);
		lifePoints = maxPoints;
	}
	public void SetFire(bool state)
	{
		// Below y = -0.1 the call returns at once, so the fire state, light, sound and warmed
		// objects all stay as they were.
		if(this.transform.position.y<-0.1f)
			return;
        fire = state;
        light.enabled = state; 
        fireObject.SetActive(state);
        audio.enabled = state;
        for(int i=0;i<warmableObjects.Count;i++) 
			{ 
				warmableObjects[i].GetComponent<IWarmable>().Warm(state);
			}
	}
	#region implemented abstract members of InteractableBase

	public override void Use ()
	{
		SetFire(!fire);
	}
    public bool IsFire()
    {
        return fire;
    }
    public void SetIndicatorActive(bool state)
    {
        lifeIndicator.SetActive(state);
    }
	void OnTriggerEnter (Collider collider)
	{
		IWarmable warmable = collider.GetComponent<IWarmable>();
		if(warmable!=null)
		{
			// Removing before adding keeps each object in the list only once, even if it enters
			// the trigger more than once.
			warmableObjects.Remove(collider.gameObject);
            warmableObjects.Add(collider.gameObject);
            // Passes the current state to the whole list, so a newcomer is warmed straight away if
            // the fire is lit.
            SetFire(fire);
		}
	}

    void OnTriggerExit (Collider collider)
    {
        IWarmable warmable = collider.GetComponent<IWarmable>();
        if (warmable != null)
        {
            warmableObjects.Remove(collider.gameObject);
            // The one that left is no longer warmed; the objects still inside get the current state.
            warmable.Warm(false);
            SetFire(fire);
        }
    }

    public override float interactTime
    {
        get
        {
            return 1;
        }
    }
    public override UnityEngine.GameObject icon{ get; set; }
	public override bool canInteract
	{
		get
		{
			return trigger.enabled;
		}
	}

	public override string path {
		get {
			// The icon path is the name of the FireIcon value of IconPath.
			return IconPath.FireIcon.ToString ();
		}
	}
	#endregion

	
}
