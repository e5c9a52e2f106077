/*
 * Spawns a pack of pooled creeps at its position and drives them all from LateUpdate. When the
 * player is more than 150 units away the whole pack is deactivated. Otherwise the first creep
 * still parented to the spot becomes the boss, and each living creep runs a state machine. With
 * isIdiots set, creeps wander at random. Otherwise a creep returns home when it strays, chases,
 * attacks or flees an enemy, or idles and follows the boss. Several fields act as scratch space
 * for the current loop iteration. changeTargetCorr is one coroutine for the whole spot, so only
 * one idle creep at a time gets a new wander target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreepSpawnSpot : MonoBehaviour
{
	[System.Serializable]
	public struct Creep
	{
		public GameObject Instant;

		public Transform trans;
		public CreepController controller;
		public Animation animation;
		public UnityEngine.NavMeshAgent navAgent;
		public AudioSource audioSrc;
		public Vector3 oldPos;
		public Transform enemy;
		public Transform enemyPride;
	}

	[System.Serializable]
	public struct Pride
	{
		public GameObject creepPrefab;
		public int creepNum;
	}

	int ran;
	public bool isIdiots;
	public bool isRandomize = true;
	Transform trans;
	Vector3 pridePosition;
	Creep[] creeps;
	Transform boss;
	Vector3 differencePosition;
	Vector3 creepPos;
	CreepController creepContr;
	UnityEngine.NavMeshAgent creepNavAgent;
	Transform creepTrans;
	Animation creepAnim;
	Transform playerTrans;
	public Pride[] prides;
	public Pride thisPride;

	private Vector3 randomPoint;

	public IEnumerator changeTargetCorr;

	void Start()
	{
		trans = transform;
		pridePosition = trans.position;
		// When randomizing, a randomly chosen entry replaces the thisPride set in the inspector.
		if (isRandomize)
		{
			thisPride = prides[Random.Range(0, prides.Length)];
		}
		Spawn(thisPride.creepPrefab, thisPride.creepNum);
	}

	void ChangeTargetForIdiots(CreepController creepContr, UnityEngine.NavMeshAgent navAgent)
	{
		creepContr.RandomizePoint(25);
		if (navAgent.enabled)
			navAgent.SetDestination(creepContr.randomPoint);
	}

	void LateUpdate()
	{
		if (playerTrans == null)
		{
			// The first frame only locates the player; creeps are driven from the next frame on.
			playerTrans = GameObject.FindGameObjectWithTag("Player").transform;
			return;
		}
		else if (Vector3.Distance(pridePosition, playerTrans.position) > 150)
		{
			for (int i = 0; i < creeps.Length; i++)
			{
				if (creeps[i].Instant.activeSelf)
					creeps[i].Instant.SetActive(false);
			}
			return;
		}
		else
		{
			for (int i = 0; i < creeps.Length; i++)
			{
				if (!creeps[i].Instant.activeSelf)
					creeps[i].Instant.SetActive(true);
			}
		}

		Boss();
		for (int i = 0; i < creeps.Length; i++)
		{
			// Dead creeps are detached in CreepController.Destroy, so a missing parent marks a
			// creep that must not be driven.
			if (creeps[i].trans.parent == null)
				continue;

			creepPos = creeps[i].trans.position;
			creepContr = creeps[i].controller;
			creepNavAgent = creeps[i].navAgent;
			creepTrans = creeps[i].trans;
			creepAnim = creeps[i].animation;
			creepContr.boss = boss;

			// oldPos is updated every frame, so this is one frame's movement, converted into the
			// creep's local space.
			differencePosition = creepPos - creeps[i].oldPos;
			creeps[i].oldPos = creepPos;
			differencePosition = creepTrans.InverseTransformDirection(differencePosition);

			// This is a squared speed, compared below against half of agent speed times scale. For
			// example, speed 4 and scale 1 give a threshold of 2, so the creep counts as stopped
			// below about 1.41 units per second.
			float sqrSpeed = (differencePosition / Time.deltaTime).sqrMagnitude;



			if (isIdiots)
			{
				if (creepContr.isDead)
				{
					creepContr.Destroy();
				}
				else
				{
					// Values above 99.9 out of 100 give roughly a 0.1% chance per frame to pick a
					// new wander point.
					if (Random.Range(0f, 100f) > 99.9f)
					{
						ChangeTargetForIdiots(creepContr, creepNavAgent);
					}

					if (sqrSpeed < ((creepNavAgent.speed * creepTrans.lossyScale.x) / 2))
					{
						creepContr.creepState = CreepController.State.idle;
						creepAnim.Play("idle");
					}
						
					else
					{
						creepContr.creepState = CreepController.State.walk;
						creepAnim.Play("walk");
						creepNavAgent.speed = creepContr.walkSpeed;
					}
				}
			}
			else
			{
				if (creepContr.isDead)
				{
					creepContr.Destroy();
				}
				else
				{
					// A creep more than 100 units from spawn drops its enemy and runs home at
					// double walk speed. toTheHome stops this branch from firing again while it
					// travels.
					if (Vector3.Distance(pridePosition, creepPos) > 100 && !creepContr.toTheHome)
					{
						creepContr.creepState = CreepController.State.run;
						creepAnim.Play("run");
						creepNavAgent.speed = creepContr.walkSpeed * 2;
						if (creepNavAgent.enabled)
							creepNavAgent.SetDestination(pridePosition);
						creepContr.enemy = null;
						creepContr.toTheHome = true;
					}
					else if (creepContr.toTheHome)
					{
						// The creep stays in homing mode until it has slowed below the stop
						// threshold, which means it arrived or got stuck.
						if (sqrSpeed < ((creepNavAgent.speed * creepTrans.lossyScale.x) / 2))
						{
							creepContr.toTheHome = false;
						}
					}
					else if (creepContr.enemy != null)
					{
						if (Vector3.Distance(creepPos, creepContr.enemy.position) < 25)
						{
							// The target is still valid while it remains in the pride it was
							// recorded with, or is the player.
							if (creepContr.enemy.parent == creepContr.enemyPride || creepContr.enemy.CompareTag("Player"))
							{
								if (creepContr.isCanAttack)
								{
									// Stopping at attackDistance keeps the agent from pushing into
									// the target. Boss() resets this each frame before the loop.
									creepNavAgent.stoppingDistance = creepContr.attackDistance;
									if (creepNavAgent.enabled)
										creepNavAgent.SetDestination(creepContr.enemy.position);
									if (Vector3.Distance(creepPos, creepContr.enemy.position) <= creepContr.attackDistance)
									{

										creepContr.creepState = CreepController.State.attack;
										creepAnim.Play("attack");
										creepTrans.rotation = Quaternion.LookRotation(creepContr.enemy.position - creepPos);

										// Only one pending hit per creep, delayed by 1 second. It
										// runs on this spot so Destroy can stop it here.
										if (creepContr.attackCor == null)
										{
											creepContr.attackCor = creepContr.AttackCor(1, creepContr.enemy);
											StartCoroutine(creepContr.attackCor);
										}
									}
									else
									{
										creepContr.creepState = CreepController.State.run;
										creepAnim.Play("run");
										creepNavAgent.speed = creepContr.walkSpeed * 2;
									}
								}
								else
								{
									creepNavAgent.stoppingDistance = 0;

									// The enemy is turned to face the creep only to read its
									// forward direction, then restored. This gives a point 30
									// units from the enemy toward and past the creep.
									Vector3 enemyAngles = creepContr.enemy.eulerAngles;
									creepContr.enemy.LookAt(creepPos);
									Vector3 fleePoint = creepContr.enemy.position + creepContr.enemy.forward * 30;

									if(creepNavAgent.enabled)
										creepNavAgent.SetDestination(fleePoint);

									creepContr.enemy.eulerAngles = enemyAngles;


									creepContr.creepState = CreepController.State.run;
									creepAnim.Play("run");
									creepNavAgent.speed = creepContr.walkSpeed * 2;
								}
							}
							else
							{
								// When the enemy has left its recorded pride, an attacker picks a
								// new member of that pride, and a non-attacker gives up.
								if (creepContr.isCanAttack)
									creepContr.enemy = ChangeEnemy(creepContr.enemyPride);
								else
									creepContr.enemy = null;
							}
						}
						else
						{
							creepContr.enemyPride = null;
							creepContr.enemy = null;
						}
					}
					else
					{
						if (sqrSpeed < ((creepNavAgent.speed * creepTrans.lossyScale.x) / 2))
						{
							creepContr.toTheHome = false;
							creepContr.creepState = CreepController.State.idle;
							creepAnim.Play("idle");
							// Started only when no other creep in this spot holds the shared
							// coroutine.
							if (changeTargetCorr == null)
							{
								changeTargetCorr = ChangeTargetCorr(creepContr, creepNavAgent);
								StartCoroutine(changeTargetCorr);
							}
						}
						else if (Vector3.Distance(creepNavAgent.destination, transform.position) > 20)
						{
							creepContr.creepState = CreepController.State.run;
							creepAnim.Play("run");
							creepNavAgent.speed = creepContr.walkSpeed * 2;
						}
						else
						{
							creepContr.creepState = CreepController.State.walk;
							creepAnim.Play("walk");
							creepNavAgent.speed = creepContr.walkSpeed;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Collects the pride's children and orders them by scale magnitude, largest first. Each swap
	/// restarts the pass at index 0 because of i = -1 followed by i++. It then returns one child at
	/// random, or null if the pride has no children.
	/// </summary>
	public Transform ChangeEnemy(Transform pride)
	{
		var children = new List<Transform>();
		for (int i = 0; i < pride.childCount; i++)
		{
			children.Add(pride.GetChild(i));
		}

		for (int i = 0; i < children.Count - 1; i++)
		{
			if (children[i].lossyScale.magnitude < children[i + 1].lossyScale.magnitude)
			{
				children.Reverse(i, 2);
				i = -1;
			}
		}

		Transform chosenChild;
		if (pride.childCount > 0)
		{
			int chosenIndex = Random.Range(0, children.Count);
			chosenChild = children[chosenIndex];
			pride = chosenChild.parent;
		}
		else
		{
			return null;
		}

		return pride = chosenChild;
	}

	void ChangeTarget(CreepController creepContr, UnityEngine.NavMeshAgent navAgent)
	{
		// The boss wanders to a random point, using RandomizePoint with a 100 multiplier. Every
		// other creep heads for the boss.
		if (boss == creepContr.transform)
		{
			creepContr.RandomizePoint(100);
			if (navAgent.enabled)
				navAgent.SetDestination(creepContr.randomPoint);
		}
		else
		{
			if (navAgent.enabled)
				navAgent.SetDestination(boss.position);
		}
	}

	public IEnumerator ChangeTargetCorr(CreepController creepContr, UnityEngine.NavMeshAgent navAgent)
	{
		// The integer overload excludes the upper bound, so the wait is 1 to 4 whole seconds.
		yield return new WaitForSeconds(Random.Range(1, 5));
		if (creepContr.gameObject.activeSelf)
		{
			ChangeTarget(creepContr, navAgent);
		}

		if (changeTargetCorr != null)
			StopCoroutine(changeTargetCorr);

		// Clearing the shared field lets the next idle creep start its own retarget.
		changeTargetCorr = null;
	}

	void Boss()
	{
		for (int i = 0; i < creeps.Length; i++)
		{
			// Stopping distance shrinks with scale; a scale of 2 gives 5. This runs before the
			// per-creep loop, which may override it for attackers.
			creeps[i].navAgent.stoppingDistance = 10 / creeps[i].trans.lossyScale.x;
		}

		for (int i = 0; i < creeps.Length; i++)
		{
			// The boss is the first creep in array order still parented, which means still alive.
			if (creeps[i].trans.parent != null)
			{
				boss = creeps[i].trans;
				break;
			}
		}
	}

	void Spawn(GameObject prefab, int count)
	{
		// The integer range excludes the upper bound, so a creepNum of 3 yields 1 to 3 creeps. The
		// creeps array is sized to the result, and Respawn indexes into it by id.
		int spawnCount = Random.Range(1, count + 1);

		creeps = new Creep[spawnCount];

		for (int i = 0; i < spawnCount; i++)
		{
			if (creeps[i].Instant != null)
			{
				SmartPool.Instance.Despawn(creeps[i].Instant);
			}

			// Each creep lands within a 2 by 2 square on the positive x and z side of the spawn
			// point.
			Vector3 pos = pridePosition + new Vector3(Random.Range(0f, 2f), 0, Random.Range(0f, 2f));
			creeps[i].Instant = SmartPool.Instance.Spawn(prefab, pos, Quaternion.identity);
			creeps[i].trans = creeps[i].Instant.transform;
			creeps[i].controller = creeps[i].Instant.GetComponent<CreepController>();
			creeps[i].animation = creeps[i].Instant.GetComponentInChildren<Animation>();
			creeps[i].navAgent = creeps[i].Instant.GetComponent<UnityEngine.NavMeshAgent>();
			creeps[i].audioSrc = creeps[i].Instant.GetComponent<AudioSource>();

			// Parenting to the spot marks the creep as alive for LateUpdate and lets the creep
			// find this spot in Destroy.
			creeps[i].trans.SetParent(transform);
			creeps[i].trans.Rotate(0, Random.rotation.eulerAngles.y, 0);
			creeps[i].navAgent.enabled = true;

			creeps[i].controller.SetActiveCreep(true);

			// The array index is stored so Destroy can request a respawn of this exact slot.
			creeps[i].controller.id = i;
		}
	}

	public void Respawn(float delay, int id)
	{
		// The delay coroutine runs on the spot, which keeps the pack, rather than on the dead
		// creep.
		StartCoroutine(RespawnCreepForTime(delay, id));
	}

	public IEnumerator RespawnCreepForTime(float delay, int id)
	{
		yield return new WaitForSeconds(delay);

		if (creeps[id].Instant != null)
		{
			SmartPool.Instance.Despawn(creeps[id].Instant);
		}

		creeps[id].Instant = SmartPool.Instance.Spawn(creeps[id].Instant, pridePosition + new Vector3(Random.Range(0f, 2f), 0, Random.Range(0f, 2f)), Quaternion.identity);
		if (creeps[id].Instant != null)
		{
			// Re-parenting and SetActiveCreep undo what Destroy did, so LateUpdate drives the
			// creep again.
			creeps[id].trans.SetParent(trans);
			creeps[id].trans.Rotate(0, Random.rotation.eulerAngles.y, 0);
			creeps[id].navAgent.enabled = true;

			if (creeps[id].controller)
			{
				creeps[id].controller.SetActiveCreep(true);
			}
		}
	}
}
