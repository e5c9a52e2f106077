/*
 * Declares a MonoBehaviour that holds no fields or methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CnControls;


    public class GameCamera : MonoBehaviour
    {
    }
