/*
 * A placeable pot that heats while a fire is near: Warm sets the flag, and a coroutine started on
 * Place or on the player's first trigger entry adds one degree per second up to maxTemperature.
 * Player trigger entry and exit are passed on through static events, and GetTemperatureFill gives
 * the heat as a 0..1 fraction. Disabling the pot stops and clears the coroutine, so the next
 * player entry restarts it at 20 degrees.
 */
using UnityEngine;
using System.Collections;
using GameItems;

namespace GameCook
{
    public class CookingPot : MonoBehaviour, PlaceAble, IWarmable
    {
        #region Attributes

        public float temperature { get; set; }

        public bool isFireNear = false;

        private readonly System.Collections.Generic.List<GameFire> fire = new System.Collections.Generic.List<GameFire>();

        public float maxTemperature = 300f;

        private IEnumerator _warming;

        #endregion Attributes

        public static event CookingPotHandler onCookingTriggerEnter = (CookingPot e) => { };
        public static event CookingPotHandler onCookingTriggerExit = (CookingPot e) => { };

        #region Methods

        public static void OnCookingTriggerEnter(CookingPot e)
        {
            if (onCookingTriggerEnter != null)
                onCookingTriggerEnter(e);
        }

        public static void OnCookingTriggerExit(CookingPot e)
        {
            if (onCookingTriggerExit != null)
                onCookingTriggerExit(e);
        }

        public void Warm(bool state)
        {
            isFireNear = state;
        }

        public void Place()
        {
            Debug.Log("Place");
            // Toggling the object runs OnDisable, which stops and clears any running warming
            // coroutine before a new one starts below.
            gameObject.SetActive(false);
            gameObject.SetActive(true);

            _warming = Warming();
            StartCoroutine(_warming);
        }

        private IEnumerator Warming()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                if (isFireNear)
                    temperature += (temperature < maxTemperature) ? 1 : 0;
            }
        }

        public float GetTemperatureFill()
        {
            // With the default maximum of 300, a temperature of 150 gives 0.5.
            return temperature / maxTemperature;
        }

        #endregion Methods

        #region UnityMethods

        private void OnTriggerEnter(Collider _collider)
        {
            if (_collider.CompareTag(PlayerStats.playerTag))
            {
                OnCookingTriggerEnter(this);

                // The coroutine and the starting value of 20 are set only when none is running, so
                // re-entering does not reset the heat; Place starts warming without this reset.
                if (_warming == null)
                {
                    _warming = Warming();
                    StartCoroutine(_warming);
                    temperature = 20;
                }
            }
        }

        private void OnTriggerExit(Collider _collider)
        {
            if (_collider.CompareTag(PlayerStats.playerTag))
            {
                OnCookingTriggerExit(this);
            }
        }

        private void OnDisable()
        {
            if (_warming != null)
            {
                StopCoroutine(_warming);
                _warming = null;
            }
        }
        #endregion UnityMethods
    }
}
