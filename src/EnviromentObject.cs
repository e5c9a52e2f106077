/*
 * Gives scene objects hit points that the damage overloads reduce, and each overload returns the
 * remaining fraction of maxHp; at zero or below the object becomes unhittable and goes back to the
 * pool. OnEnable restores full health, so pooled respawns start fresh.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EnviromentObject : MonoBehaviour, IEnviromentObject
{
    public GameItems.DamageType objectType;
    public int HP = 50;
    public int maxHp = 50;
    public bool isHitAble = true;
    [SerializeField] private bool setParent=true;
    
    public virtual void Update()
    {
        
    }

    private void SetParent()
    {
		// Casts downward from 100 units above; each hit with a MeshCollider becomes the parent in
		// turn, so the last such hit wins.
		var terrains = Physics.RaycastAll (transform.position + Vector3.up * 100, Vector3.down);

		foreach (var terrain in terrains) {
			if (terrain.transform.GetComponent<MeshCollider> ()) {
				transform.SetParent (terrain.transform);
			}
		}
    }

    public virtual void OnEnable()
    {
        // HP and hittability are restored on every enable, which includes respawn from the pool.
        HP = maxHp;
        isHitAble = true;
    }

    public virtual float GetDamage(int damage, GameItems.DamageType damageType, RaycastHit hit, Transform sender)
    {
        // A mismatched type halves the damage with integer division, so 15 becomes 7. A Null
        // damage type counts as full damage here, unlike in the overload below.
        if (damageType != GameItems.DamageType.Null && damageType != objectType) damage /= 2;
        Debug.Log(objectType.ToString() + " got " + damage + " dmg    ");
        // An unhittable object takes no damage but still reports its current fraction.
        if (!isHitAble) return (float) HP/maxHp;
        HP -= damage;
        // For example, HP 50 of 50 hit for 20 returns 0.6.
        if(HP >0)return (float) HP/maxHp;
        // Cleared before Destroy so hits during despawn cannot destroy twice; OnEnable sets it
        // again.
        isHitAble = false;
        Destroy();
        // HP may be negative here, so the returned fraction can fall below zero.
        return (float)HP / maxHp;
    }

    public virtual float GetDamage(int damage, GameItems.DamageType damageType, Transform sender)
    {
        Debug.Log(objectType.ToString() + " got " + damage + " dmg    ");
        if (damageType != objectType) damage /= 2;
        if (!isHitAble) return (float)HP / maxHp;
        HP -= damage;
        if (HP > 0) return (float)HP / maxHp;
        isHitAble = false;
        Destroy();
        return (float)HP /maxHp;
    }

    public virtual float GetDamage(int damage)
    {
        if (!isHitAble) return (float)HP / maxHp;
        HP -= damage;
        if(HP>0) return (float)HP / maxHp;
        isHitAble = false;
        Destroy();
        return (float)HP / maxHp;
    }


    public virtual void AddSpeed(float speed)
    {
        throw new System.Exception("SetAdditiveSpeed");
    }

    public virtual void AddSpeed(float speed, float restTime)
    {
        throw new System.Exception("SetAdditiveSpeed");
    }

    public virtual bool Destroy()
    {
        SmartPool.Instance.Despawn(this.gameObject);
        return false;
    }
}
