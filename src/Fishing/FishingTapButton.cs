using UnityEngine;
using System.Collections;

namespace Fishing
{
    /// <summary>
    /// Tap button for hooking; it appears at a random spot and blinks its tip back on one second
    /// after a tap.
    /// </summary>
    public class FishingTapButton : MonoBehaviour
    {
        [SerializeField]
        private Transform rotateImage;

        [SerializeField]
        private GameObject tip;

        private Transform _transform;

        private IEnumerator retip;

        /// <summary>
        /// x..y is the local X range and z..w the local Y range for placement.
        /// </summary>
        [SerializeField]
        private Vector4 randVector2;

        // Событие вызова функции подсечки в FishingSystem
        public static event System.Action pull = () => { };

        // Сокращенная ссылка компонента "Transform"
        private Transform transform
        {
            get
            {
                if (_transform == null)
                    _transform = this.gameObject.transform;

                return _transform;
            }
        }

        private void OnEnable()
        {
            Randomize();
        }

        // Вызов функции подсечки в FishingSystem
        public void Pull()
        {
            SetTip(false);
            pull();
        }

        public void SetTip(bool state)
        {
            tip.SetActive(state);
            if (retip != null)
                StopCoroutine(retip);
            // The previous timer is stopped first, so only one re-show is ever pending.
            retip = Retip();
            StartCoroutine(retip);

        }

        private IEnumerator Retip()
        {
            yield return new WaitForSeconds(1f);
            // Always turns the tip back on, whatever state was passed before; no new timer starts.
            tip.SetActive(true);
        }

        // Случайно выбирает позицию кнопки из массива Vector4
        private void Randomize()
        {
            transform.localPosition = new Vector3(Random.Range(this.randVector2.x, this.randVector2.y), Random.Range(this.randVector2.z, this.randVector2.w), 0);
        }
    }
}
