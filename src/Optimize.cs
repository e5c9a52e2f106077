/*
 * Ticking O in the inspector, in edit mode too, unloads unused assets once and clears the flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Optimize : MonoBehaviour {
[SerializeField] private bool O = false;

void Update()
{
		if(O){

				O=false;
				Resources.UnloadUnusedAssets();
		}
}

}
