/*
 * Empty MonoBehaviour: its Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class Invo : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
