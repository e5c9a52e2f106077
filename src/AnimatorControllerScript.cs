/*
 * Sets the Animator bool parameter named in fieldName to the value passed to SetValue.
 */
using UnityEngine;

public class AnimatorControllerScript : MonoBehaviour {

    [SerializeField]
    private Animator anim;
    [SerializeField]
    private string fieldName;
    public void SetValue(bool value)
    {
        anim.SetBool(fieldName, value);
    }
}
