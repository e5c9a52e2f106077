/*
 * Empty MonoBehaviour: its Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class Network_Test : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
