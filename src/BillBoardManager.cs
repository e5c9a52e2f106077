/*
 * Reparents the assigned billboard under one shared Billboard object, created on first use or
 * after destruction; SetUnstatic clears this object's static flag.
 */
using UnityEngine;

public class BillBoardManager : MonoBehaviour {

    [SerializeField]
    private GameObject billboard;
    static GameObject _par;

    public static GameObject par
    {
        get { return _par != null ? _par : (_par = new GameObject("Billboard")); }
    }

    public void SetBillBoardParent()
    {
        billboard.transform.SetParent(par.transform);
    }

    public void SetUnstatic()
    {
        gameObject.isStatic = false;
    }
}
