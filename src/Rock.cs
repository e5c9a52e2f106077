/*
 * Builds a damageable rock that sinks into the ground in step with its remaining HP. It drops a
 * random pickup once the damage it has built up exceeds dropPeriod.
 */
using UnityEngine;
using GameItems;

[ExecuteInEditMode]
public class Rock : EnviromentObject {


	[SerializeField]
	private bool updatepos;

	public GameObject[] periodTrefabs;
	public int dropPeriod;
	public int summaryDMG;
	public Vector3 rootDelta;
	public float highDelta;
	public float maxHigh;
	private Vector3 startPosition;
	public float cycleDelta;


	void SetHighDelta()
	{
		// Zero counts as unset, so the first call records the resting position.
		if (startPosition == Vector3.zero) 
		{
			startPosition = transform.position;
		}

		// For example, maxHigh 2, HP 50 and maxHp 100 give highDelta 1, so the rock sinks 1 unit
		// along -up.
		highDelta = maxHigh * HP / maxHp;
		transform.position = startPosition - transform.up *(maxHigh - highDelta);
	}

	public override void Update ()
	{
		base.Update ();
		if (updatepos) 
		{
			updatepos = false;
			SetHighDelta();
		}
	}

	public override float GetDamage(int damage, GameItems.DamageType damageType, RaycastHit hit , Transform transf )
	{
		if (damageType != objectType) 
		{
			// A non-matching damage type deals a third of the damage, using integer division: 10
			// becomes 3.
			damage /= 3 ;
		}
		// The drop happens on the hit after the total exceeds dropPeriod, and that hit's damage is
		// not added to the total.
		if (summaryDMG > dropPeriod) {
			PeriodDrop (hit);
			summaryDMG -= dropPeriod;
		} else {
			summaryDMG += damage;
		}
		if (isHitAble) {

			HP -= damage;			
			if(HP <= 0 )
			{
				Destroy();
			}
		}

		SetHighDelta ();
		return  (float)(HP )/( maxHp );
	}
	
	public void PeriodDrop(RaycastHit hit)
	{
		if (periodTrefabs == null || periodTrefabs.Length == 0) 
		{
			Debug.LogError ("dropPrefabs == null" );
			return;
		}
		InteractionController.instance.
			SpawnPickupable(periodTrefabs[Random.Range (0,periodTrefabs.Length)], hit.point -Camera.main.transform.forward * 0.2f, Quaternion.identity);
	}
	public void PeriodDrop(Vector3 position, float randomSphereMultiplyer)
	{
		if (periodTrefabs.Length > 0)
		{
			InteractionController.instance.
				SpawnPickupable(periodTrefabs[Random.Range(0, periodTrefabs.Length)], position + Random.insideUnitSphere * randomSphereMultiplyer, Quaternion.identity);
		}

	}

	public override bool Destroy()
	{ 	
		Destroy (gameObject);
		return true;
	}
}
