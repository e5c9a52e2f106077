/*
 * Carries out the player's use of the equipped item. OnClick turns the mouse position into a ray.
 * Attack rate-limits it and sphere-casts along it. SetAction picks a coroutine by weapon type: bow
 * shot, torch toggle, fishing, or melee for any other type. The attack field holds the running
 * action, so a new one starts only when it is null. After an action, a durability ratio is
 * reported unless the weapon is Null. While enabled, the component listens for fishing completion
 * and player updates to track swipes.
 */
using System.Collections;
using System.Collections.Generic;
using CnControls;
using GameEvents;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(AudioSource))]
public class PlayerAttack : MonoBehaviour
{
	public const string attackButtonName = "Pickup";
	public static PlayerAttack instance;

	[Header("Animation Helpers")]
	public MonoBehaviour helper;
	public MonoBehaviour fishingHelper;

	[Header("Attack  Values")]
	[SerializeField] private float _timer;
	public float attackRate = 0.5f;
	public float attackRange = 3;
	/// <summary>
	/// Static, so it is shared by every PlayerAttack.
	/// </summary>
	public static int baseDamage = 1;
	public int disDurability = 2;
	public GameItems.DamageType damageType;
	[SerializeField] private GameItems.WeaponType _weaponType;
	public GameItems.WeaponType weaponType
	{
		get { return _weaponType; }
		set
		{
			// The animation helper is active only for the bow, and equipping the bow refreshes the
			// arrow counter.
			helper.enabled = value == GameItems.WeaponType.Bow;
			if (helper.enabled) RefreshArrows();
			_weaponType = value;
		}
	}
	public int addDamage = 0;

	private Animator _anim;
	public Animator anim
	{
		get
		{
			// The animator is looked up in the children on first access and then cached.
			return _anim ?? (_anim = GetComponentInChildren<Animator>());
		}
	}

	private Collider _collider;
	private Collider _Collider
	{
		get
		{
			return _collider ?? (_collider = GetComponent<Collider>());
		}
		set
		{
			_collider = value;
		}
	}

	public Transform cameraTransform;
	[SerializeField]
	private Transform arrowBox;

	[Header("Attack Audio Controller")]
	public AudioClip[] HitTree = null;
	public AudioClip[] HitRock = null;
	public AudioClip[] BowShoot;
	public AudioSource _audioSource;

	bool isFishing;

	void Awake()
	{
		instance = this;
	}
	void OnEnable()
	{
		EventManager.Instance.onFinishFishing += FinishFishing;
		PlayerStats.playerUpdate += PlayerUpdate;
		
	}

	void OnDisable()
	{

		EventManager.Instance.onFinishFishing -= FinishFishing;
		PlayerStats.playerUpdate -= PlayerUpdate;
	}

	void FinishFishing(bool success)
	{
		fishingHelper.enabled = false;
		// Clearing attack lets Attack start a new action once fishing ends.
		attack = null;
		anim.SetFloat("Fishing", 0);

	}
	void RefreshArrows()
	{
		int count = InventoryDB.inventoryDB.GetRecord((int)GameItems.AllItems.MakeshiftWoodenArrows).count;
		InterfaceController.Instance.arrowText.text = count.ToString(); 
		// The counter turns red at zero arrows.
		InterfaceController.Instance.arrowText.color = (count == 0) ? Color.red : Color.green;
	}

	#region Coroutines

	/// <summary>
	/// Aims at the first hit holding an EnviromentObject that is not the player's own collider, and
	/// shoots only at Creep types. The draw narrows the field of view by 1 per step, for up to 35
	/// steps, while Attack is held. It then waits for release and fires one arrow. Example:
	/// releasing after 10 steps lowers the field of view by 10 and restores it by 10.
	/// </summary>
	IEnumerator BowAttack(RaycastHit[] hits)
	{

		// With no arrows only a tip is shown and no shot is made.
		if (InventoryDB.inventoryDB.GetRecord((int)GameItems.AllItems.MakeshiftWoodenArrows).count <= 0)
		{
			EventManager.Instance.SetTip("Not enough arrows.");
			Debug.Log("Недостаточно стрел");
			yield break;
		}
		Debug.Log("BowAttack");
		EnviromentObject eo = null;
		RaycastHit hit = new RaycastHit();
		bool isFind = false;
		foreach (var x in hits)
		{
			EnviromentObject _eo = x.collider.GetComponentInParent<EnviromentObject>() ?? x.collider.GetComponent<EnviromentObject>();

			if ((eo = _eo) == null)
				continue;

			if (x.collider == _Collider)
				continue;

			hit = x;
			isFind = true;
			break;
		}

		if (!isFind)
			yield break;
		if (eo.objectType != GameItems.DamageType.Creep)
			yield break;

		// Durability is charged once the target is confirmed, before the draw.
		EquipSystem.Instance.DisDurability( disDurability);

		anim.SetFloat("Bow", 1);
		yield return new WaitForSeconds(0.5f);
		GameObject currentArrow = Instantiate(Resources.Load("Items/Arrows"), arrowBox.position, arrowBox.rotation) as GameObject;
		currentArrow.transform.SetParent(arrowBox);
		int deltaFOW = 0;
		for (int i = 0; i < 35; i++)
		{
			SettingsController.Instance.FPCamera.fieldOfView -= 1;
			deltaFOW += 1;
			yield return new WaitForSeconds(0.0005f);
			if (!CnInputManager.GetButton("Attack"))
				break;
		}
		while (CnInputManager.GetButton("Attack"))
			yield return null;

		InventoryDB.inventoryDB.RemoveItem( GameItems.DB_Core.ItemToId(GameItems.AllItems.MakeshiftWoodenArrows),  1);
		RefreshArrows();
		currentArrow.transform.SetParent(null);
		currentArrow.transform.up = Camera.main.transform.forward;
		currentArrow.GetComponent<ArrowScript>().LaunchToTarget(eo.transform, eo);
		_audioSource.PlayOneShot(BowShoot[Random.Range(0, BowShoot.Length)], MySingleton.Instance.masterVolume);
		anim.SetFloat("Bow", 0);
		SettingsController.Instance.FPCamera.fieldOfView += deltaFOW;
	}

	IEnumerator MeleeAttack(RaycastHit[] hits)
	{
		// Listeners are notified on every melee swing, even when nothing is hit.
		if (meleAttack != null)
			meleAttack();
		EnviromentObject eo = null;
		RaycastHit hit = new RaycastHit();
		bool isFind = false;
		foreach (var x in hits)
		{
			var _eo = x.collider.GetComponentInParent<EnviromentObject>() ?? x.collider.GetComponent<EnviromentObject>();

			if ((eo = _eo) == null)
				continue;

			if (x.collider == _Collider)
				continue;

			hit = x;
			isFind = true;
			break;
		}
		if(!isFind)
			yield break;

		anim.SetFloat("Attack", 1);
		yield return new WaitForSeconds(0.4f);

		anim.SetFloat("Attack", 0);

		// Damage lands after a 0.4 s wind-up and uses baseDamage plus addDamage.
		float fill = eo.GetDamage(baseDamage + addDamage, damageType, hit, transform);

		Interface_TargetInfo.instance.SetInto(fill, eo.objectType.ToString());

		// Hit sounds and marks play only when addDamage is positive.
		if (addDamage > 0)
		{
			switch (eo.objectType)
			{
				case GameItems.DamageType.Tree:
					SerifController.CreateSerif(hit, eo.objectType);
					_audioSource.PlayOneShot(HitTree[Random.Range(0, HitTree.Length)], MySingleton.Instance.masterVolume);
					break;
				case GameItems.DamageType.Rock:
					_audioSource.PlayOneShot(HitRock[Random.Range(0, HitRock.Length)], MySingleton.Instance.masterVolume);
					break;

			}
		}

		// Hitting an object whose type differs from damageType costs double. Example:
		// disDurability 2 becomes 4.
		EquipSystem.Instance.DisDurability(disDurability * ((eo.objectType != damageType) ? 2 : 1));

		yield return new WaitForSeconds(0.1f);


		
	}

	public IEnumerator FishingDelay()
	{
		// Keeps isFishing set for 5 s, blocking retries.
		yield return new WaitForSeconds(5);
		isFishing = false;
	}
	/// <summary>
	/// isFishing prevents re-entry. The failure paths start FishingDelay to clear it. Water is
	/// tested by a downward ray from 4 units ahead and 2 up, whose hit must carry GameWater.
	/// </summary>
	IEnumerator Fishing()
	{
		if (isFishing)
			yield break;
		isFishing = true;
		if (InventoryDB.inventoryDB.GetRecord((int)GameItems.AllItems.Hook).count <= 0)
		{
			EventManager.Instance.SetTip("Not enough hooks.");
			StartCoroutine(FishingDelay());
			yield break;
		}

		EquipSystem.Instance.DisDurability( disDurability);
		anim.SetFloat("Fishing", 1);
		RaycastHit hit;
		if (Physics.Raycast(transform.position + transform.forward * 4 + transform.up * 2, -Vector3.up, out hit))
		{
			if (hit.collider.GetComponent<GameWater>())
			{
				yield return new WaitForSeconds(1.5f);
				
				_audioSource.PlayOneShot(BowShoot[Random.Range(0, BowShoot.Length)], MySingleton.Instance.masterVolume);
				EventManager.Instance.OnStartFishing();
				fishingHelper.enabled = true;
			}
			else
			{
				EventManager.Instance.SetTip("You cant`t go fishing here");
				anim.SetFloat("Fishing", 0); 
				StartCoroutine(FishingDelay());
			}
		}
		else
		{
			EventManager.Instance.SetTip("You cant`t go fishing here");
			anim.SetFloat("Fishing", 0);
			StartCoroutine(FishingDelay());
		}
		yield return null;
	}

	SimpleGameFire _fire;
	/// <summary>
	/// Toggles the equipped item's fire. Lighting it starts Burning if none is running, and putting
	/// it out stops that coroutine.
	/// </summary>
	IEnumerator Torch()
	{
		_fire = EquipSystem.Instance.db_item.GetComponent<SimpleGameFire>();
		_fire.SetFire(!_fire.IsFire());

		if (_burn == null)
		{
			if (_fire.IsFire())
			{
				_burn = Burning();
				StartCoroutine(_burn);
			}
		}
		else
		{
			if (!_fire.IsFire())
			{
				StopCoroutine(_burn);
				_burn = null;
			}
		}
		yield return null;

	}

	IEnumerator _burn;
	/// <summary>
	/// Drains durability by the frame time, one unit per second, for as long as the torch is
	/// equipped. When the loop ends it puts the fire out and clears _burn.
	/// </summary>
	IEnumerator Burning()
	{

		while (weaponType == GameItems.WeaponType.Torch)
		{
			yield return null;
			EquipSystem.Instance.DisDurability( Time.deltaTime);
		}
		
		
		_fire.SetFire(false);
		StopCoroutine(_burn);
		_burn = null;
	}
	#endregion

	IEnumerator attack;
	IEnumerator SetAction(RaycastHit[] hits)
	{
		switch (weaponType)
		{
			case GameItems.WeaponType.Null:
				break;
			case GameItems.WeaponType.Bow:
				attack = BowAttack(hits);
				break;
			case GameItems.WeaponType.Torch:
				attack = Torch();
				break;
			case GameItems.WeaponType.Fishing:
				attack = this.Fishing();
				break;
			default:
				attack = MeleeAttack(hits);
				break;
		}

		// Yielding the enumerator runs the chosen action as a nested coroutine. A Null weapon
		// leaves attack null and just waits one frame.
		yield return attack;
		attack = null;

		// Reports durability as a fraction of 300. Example: 150 gives 0.5.
		if (weaponType != GameItems.WeaponType.Null)
			EventManager.Instance.OnAttackComplete((EquipSystem.Instance.equipedItemDurability / 300f));
	}

	
	public bool isSwipe = false;
	const float DeswipeTime = 0.3f;
	float blockTime;
	/// <summary>
	/// A swipe starts when the camera's horizontal axis exceeds 0.1 in magnitude. It lasts until
	/// the pickup button is released.
	/// </summary>
	void PlayerUpdate()
	{

		if (isSwipe)
		{
			isSwipe = !CnInputManager.GetButtonUp(attackButtonName);
			return;
		}
		isSwipe = Mathf.Abs(CnInputManager.GetAxis(Control.ThirdPersonUserControl.instance.horizontalAxisCamera)) > 0.1f;
	}

	public static void OnClick()
	{
		Vector3 _pos = Input.mousePosition;
		instance.Attack(SettingsController.Instance.GetNPCamera().ScreenPointToRay(_pos));
	}
	public static event System.Action meleAttack;

	public void Attack(Ray ray)
	{

		if (Time.time < _timer)
			return;
		// The timer moves forward even while an action is still running. Example: with attackRate
		// 0.5, a click at 10 s blocks further clicks until 10.5 s.
		_timer = Time.time + attackRate;

		// The cast uses radius 0.2, covers all layers and ignores triggers.
		RaycastHit[] hits = Physics.SphereCastAll(ray, 0.2f, attackRange, -1, QueryTriggerInteraction.Ignore);

		if (attack == null)
			StartCoroutine(SetAction(hits));

	}



	/// <summary>
	/// Draws the world-space outline of the hit triangle. It needs a MeshCollider with a shared
	/// mesh, and reads three indices per triangle starting at triangleIndex × 3.
	/// </summary>
	private void CheckMesh2(RaycastHit hit)
	{
		Debug.Log("asdasd " + hit.triangleIndex);
		MeshCollider meshCollider = hit.collider as MeshCollider;
		if (meshCollider == null || meshCollider.sharedMesh == null)
		{
			Debug.LogError("MESH NOT FOUND");
			return;
		}

		Mesh mesh = meshCollider.sharedMesh;
		Vector3[] vertices = mesh.vertices;
		int[] triangles = mesh.triangles;

		Vector3 p0 = vertices[triangles[hit.triangleIndex * 3 + 0]];
		Vector3 p1 = vertices[triangles[hit.triangleIndex * 3 + 1]];
		Vector3 p2 = vertices[triangles[hit.triangleIndex * 3 + 2]];
		Transform hitTransform = hit.collider.transform;
		p0 = hitTransform.TransformPoint(p0);
		p1 = hitTransform.TransformPoint(p1);
		p2 = hitTransform.TransformPoint(p2);
		Debug.DrawLine(p0, p1);
		Debug.DrawLine(p1, p2);
		Debug.DrawLine(p2, p0);
	}
}
