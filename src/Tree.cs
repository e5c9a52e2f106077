/*
 * A tree loses HP when hit and, once destroyed, is replaced by a copy spawned from SmartPool that
 * falls under physics. The falling copy gets a sphere trigger at the top of its capsule. When that
 * trigger touches a collider tagged Terrain, the tree is despawned and items are spawned along its
 * trunk. Height comes from the child CapsuleCollider, read by SyncHeight on Start.
 */
using UnityEngine;
using System.Linq;
using RootMotion;

[ExecuteInEditMode]
public class Tree : Rock {
	CapsuleCollider _capsuleCollider;
    private CapsuleCollider capsuleCollider {
        get {
            if (_capsuleCollider != null) {
                return _capsuleCollider;
            }
            _capsuleCollider =  GetComponentInChildren<CapsuleCollider>();
            spawnHight = (int)capsuleCollider.height;
            return _capsuleCollider;
        }
        set {
            _capsuleCollider = value;
        }
    }

    private Rigidbody _rb;
    private Rigidbody rb {
        get {
            return _rb ?? (_rb = gameObject.GetComponent<Rigidbody>());
        }
    }

    private SphereCollider _fallTrigger;
    private SphereCollider fallTrigger
    {
        get
        {
            return _fallTrigger ?? (_fallTrigger = gameObject.AddComponent<SphereCollider>());
        }
    }

    public void SyncHeight() {
        if (_capsuleCollider == null) {
            _capsuleCollider = GetComponentInChildren<CapsuleCollider>();
        }
        spawnHight = (int)capsuleCollider.height;
    }

    public GameObject dropPrefab;
    public float dropPrefabHight = 2.2f;
    int spawnHight;

    public override float GetDamage( int damage, GameItems.DamageType damageType, RaycastHit hit, Transform sender) {

        if (damageType != objectType) {
            // Damage of a different type is cut to a third with integer division, e.g. 10 becomes
            // 3.
            damage = damage / 3;
        }
        // Damage accumulates in summaryDMG. Once it passes dropPeriod, the next hit spawns one
        // item at the capsule top and subtracts dropPeriod instead of adding damage.
        if (summaryDMG > dropPeriod) {
            PeriodDrop (transform.position + transform.up * capsuleCollider.height, 1);
            summaryDMG -= dropPeriod;
        } else {
            summaryDMG += damage; 
        }
        if (isHitAble) {
            HP -= damage;
            if (HP <= 0) {
                Destroy();
            }
        }
        // Returns remaining health as a fraction of maxHp.
        return (float)HP / maxHp;
    }

    void Start() {

        SyncHeight();
    }



    public override bool Destroy() {
        // Pool clones carry a suffix such as "Pine(Clone)", so the text before the first '(' is
        // matched against prefab names.
        var splitedName = gameObject.name.Split(new[] { '(' })[0];
        var treePrefab = TreeManager.instance.trees.FirstOrDefault(x => x.name == splitedName);

        if (treePrefab == null) {
            Debug.LogError("Tree not found: " + splitedName);
            return true;
        }
        SmartPool.Instance.Spawn(treePrefab, transform.position, transform.rotation).GetComponent<Tree>().Fall();
        Destroy(gameObject);

        return true;
    }
    public void Fall() {
		Debug.LogWarning (gameObject.isStatic);
        isHitAble = false;
        rb.useGravity = true;
        rb.isKinematic = false;
        rb.angularDrag = 10;
        rb.mass = 20;
        fallTrigger.center = capsuleCollider.height * Vector3.up;
        fallTrigger.radius = 2;
        fallTrigger.isTrigger = true;
    }

    void OnTriggerEnter( Collider collider) {
        if (!collider.CompareTag("Terrain")) {
            return;
        }
        SmartPool.Instance.Despawn(gameObject);
        Drop();
    }

    private void Drop() {
        var splitedName = gameObject.name.Split(new[] { '(' })[0];
        var treePrefab = TreeManager.instance.trees.FirstOrDefault(x => x.name == splitedName);

        if (treePrefab == null) {
            Debug.LogError("Trr not found: " + splitedName);
            return;

        }
        var dropHeight = 0f;
        // With height 5 and dropPrefabHight 2.2, the offsets 0, 2.2 and 4.4 pass the check, so
        // three items spawn 0.5, 2.7 and 4.9 units up the trunk.
        while (dropHeight < capsuleCollider.height) {
            InteractionController.instance.SpawnPickupable(dropPrefab, transform.position + transform.up * dropHeight + transform.up * 0.5f, transform.rotation);
            dropHeight += dropPrefabHight;
        }
    }
}
