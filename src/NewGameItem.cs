/*
 * Empty MonoBehaviour: its Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class NewGameItem : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
