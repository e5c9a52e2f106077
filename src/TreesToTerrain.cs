/*
 * Edit-mode helper: ticking setParent in the inspector triggers one pass in Update. The pass casts
 * a ray straight down from 100 units above every grandchild of this object, and reparents the
 * grandchild under any hit object that has a MeshCollider.
 */
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class TreesToTerrain : MonoBehaviour {

    [SerializeField]
    private bool setParent;
	void Start () {
		
	}
	void Update () {
		if(setParent)
        {
            // Cleared first, so the pass runs once per tick of the toggle.
            setParent = false;
            foreach(Transform parrent in this.transform)
            {
                // ToArray takes a snapshot, because SetParent removes the child from the parent
                // being enumerated.
                foreach(Transform child in parrent.Cast<Transform>().ToArray())
                {
                    var hits = Physics.RaycastAll(child.position+ Vector3.up * 100, Vector3.down);
                    foreach (var hit in hits)
                    {
                        if(hit.transform.GetComponent<MeshCollider>())
                        {
                            // With several MeshCollider hits, the last one in RaycastAll's
                            // unordered results ends up as the parent.
                            child.SetParent(hit.transform);
                        }
                    }
                }
            }
        }
	}
}
