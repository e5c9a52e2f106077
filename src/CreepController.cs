/*
 * Holds one creep's state and actions, while its parent CreepSpawnSpot decides movement and
 * attacks each frame. The reaction sphere trigger chooses an enemy. AttackCor deals delayed
 * damage. Destroy ends a life: it stops navigation and coroutines on the spot, drops loot, asks
 * the spot to respawn this slot, and detaches from the spot. SetActiveCreep resets a pooled creep
 * so it can live again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class CreepController : EnviromentObject
{
	public enum State
	{
		attack, run, idle, death, walk, patrol
	}

	[SerializeField]
	private State m_creepState;
	[SerializeField]
	private float reactionDistance;
	public float attackDistance;
	[SerializeField]
	private string randomAttackName = "attack";
	[SerializeField]
	private int damageScores;

	public GameObject[] dropPrafabs;
	public Vector3 randomPoint;

	private SphereCollider reactionSphere;

	[SerializeField]
	private AnimationClip[] attackAnimations;
	[SerializeField]
	private AudioClip[] attackSounds;

	public Collider rigidCollider;
	public bool isCanAttack = false;

	private AudioSource _audioSource;

	private float distanceToTarget;

	private IEnumerator attack;

	public float walkSpeed;

	private Vector3 oldPos;
	private Vector3 differencePosition;

	public State creepState
	{
		get
		{
			return m_creepState;
		}

		set
		{
			m_creepState = value;
		}
	}

	/// <summary>
	/// Looks up the SphereCollider on first use and caches it for later calls.
	/// </summary>
	private SphereCollider _reactionSphere
	{
		get
		{
			if (reactionSphere == null)
			{
				reactionSphere = GetComponent<SphereCollider>();
			}

			return reactionSphere;
		}
	}

	void Start()
	{
		_audioSource = GetComponent<AudioSource>();
		// Pushes the serialized distance into the sphere radius so the trigger range matches the
		// field from the start.
		SetReactionDistance(reactionDistance);
	}

	public override bool Destroy()
	{
		// The spot skips creeps with no parent, and this method also detaches the creep, so after
		// this the spot stops driving it.
		creepState = State.death;

		enemy = null; //целевой
		enemyPride = null;
		if (gameObject.activeSelf && GetComponent<UnityEngine.NavMeshAgent>().enabled)
			GetComponent<UnityEngine.NavMeshAgent>().Stop();

		// The spot must be found before SetParent(null) further down, because GetComponentInParent
		// can no longer reach it once the creep is detached.
		if(GetComponentInParent<CreepSpawnSpot>().changeTargetCorr != null)
		{
			GetComponentInParent<CreepSpawnSpot>().StopCoroutine(GetComponentInParent<CreepSpawnSpot>().changeTargetCorr);
			GetComponentInParent<CreepSpawnSpot>().changeTargetCorr = null;
		}
			
		GetComponent<UnityEngine.NavMeshAgent>().enabled = false;
		// AttackCor is started on the spot rather than on this creep, so it is stopped there too.
		if (attackCor != null)
		{
			GetComponentInParent<CreepSpawnSpot>().StopCoroutine(attackCor);
			attackCor = null;
		}
		rigidCollider.enabled = false;


		// Each drop prefab is pooled in one unit above the body plus a random offset inside a unit
		// sphere, and is handed back to the pool with a delay argument of 60.
		foreach (var item in dropPrafabs)
		{
			SmartPool.Instance.Despawn(SmartPool.Instance.Spawn(item, transform.position + Vector3.up + Random.insideUnitSphere, Quaternion.identity), 60);
		}
		// The spot waits 120 seconds before re-spawning the slot at this creep's index.
		GetComponentInParent<CreepSpawnSpot>().Respawn(120, id);
		transform.SetParent(null);


		GetComponentInChildren<Animation>().Play("death");

		// Turns off this component's own updates. The object stays visible so the death animation
		// can play.
		enabled = false;
		return true;
	}

	public void SetActiveCreep(bool state)
	{
		SetActiveCreep(state, false);
	}

	/// <summary>
	/// The first call with walkSpeed 0 sets it to half the agent speed, so an agent speed of 3.5
	/// gives 1.75. The rigid collider is re-enabled here because Destroy turns it off. HP, state
	/// and the hit flag are reset for reuse. isDead is simply the inverse of state.
	/// </summary>
	public void SetActiveCreep(bool state, bool checkSphere)
	{
		if (walkSpeed == 0)
		{
			walkSpeed = GetComponent<UnityEngine.NavMeshAgent>().speed / 2;
		}

		transform.GetChild(0).gameObject.SetActive(state);
		GetComponent<UnityEngine.NavMeshAgent>().enabled = state;
		enabled = state;
		rigidCollider.enabled = true;
		HP = maxHp;
		creepState = State.idle;
		this.isHitAble = true;
		this.isDead = !state;
	}

	/// <summary>
	/// Picks a random point around the creep, raised by 2 units per sphereMulti, and drops it onto
	/// terrain at height 10 or more; after 100 misses the creep keeps its place.
	/// </summary>
	public void RandomizePoint(float sphereMulti, int tries = 100)
	{
		// insideUnitSphere.y lies between -1 and 1, so the ray starts 1 to 3 times sphereMulti
		// above the creep. For example, 25 gives a start 25 to 75 units higher. The creep's height
		// is added to this.
		randomPoint = transform.position + (Random.insideUnitSphere + Vector3.up * 2) * sphereMulti;

		var hits = Physics.RaycastAll(randomPoint, Vector3.down);
		foreach (var hit in hits)
		{
			// Takes the first terrain hit in the returned array that lies at height 10 or above.
			if (hit.collider.CompareTag("Terrain") && hit.point.y >= 10)
			{
				randomPoint = hit.point;
				return;
			}
		}

		if (tries > 0)
			RandomizePoint(sphereMulti, tries - 1);
		else
			randomPoint = transform.position;
	}

	public void SetReactionDistance(float value)
	{
		reactionDistance = value;
		_reactionSphere.radius = reactionDistance;
	}

	public Transform boss;
	public bool toTheHome;

	/// <summary>
	/// Once an enemy is set, all later entries are ignored until the spot clears it.
	/// </summary>
	public void OnTriggerEnter(Collider collider)
	{
		if (enemy != null)
			return;

		if (collider.CompareTag("Player"))
		{
			enemyPride = null;
			enemy = collider.transform;
		}

		// Applies only to a living creep from another spot, and only while this creep is also
		// alive.
		if (collider.CompareTag("Creeps") && collider.transform.parent != transform.parent  && collider.transform.GetComponent<CreepController>().creepState !=  CreepController.State.death && creepState != CreepController.State.death)
		{
			// If neither creep can attack, no target is kept. If either can attack, both sides
			// target each other, and a non-attacker will then flee.
			if (!collider.transform.GetComponent<CreepController>().isCanAttack && !this.isCanAttack)
			{
				enemyPride = null;
				enemy = null;
			}				
			else
			{
				enemyPride = collider.transform.parent;
				enemy = collider.transform;
			}
		}
	}
	public bool isDead = false;
	public Transform enemy;
	public Transform enemyPride;
	public int id;
	public IEnumerator attackCor;


	/// <summary>
	/// The enemy parameter is captured when the coroutine starts, so a later change of the enemy
	/// field does not redirect this hit. After attackRate seconds it damages the target if the
	/// target still exists and has an EnviromentObject, then plays one random attack sound.
	/// </summary>
	public IEnumerator AttackCor(float attackRate, Transform enemy)
	{
		yield return new WaitForSeconds(attackRate);

		if (enemy != null)
		{
			if (enemy.GetComponent<EnviromentObject>())
			{
				enemy.GetComponent<EnviromentObject>().GetDamage(damageScores);
			}

			if (attackSounds.Length > 0)
				_audioSource.PlayOneShot(attackSounds[Random.Range(0, attackSounds.Length)]);
		}


		// Clearing this lets the spot start the next attack. The result is at most one hit in
		// flight per attackRate.
		attackCor = null;
	}
}
