/*
 * Declares an edit-mode component that has no fields or methods.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClearChilds : MonoBehaviour {

}
