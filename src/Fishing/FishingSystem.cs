/*
 * Runs the fishing mini-game started by an event: a cork is cast and flies until it hits water,
 * the player waits a random few seconds, then must tap to hook and swipe to push an indicator past
 * a limit. StartFishing drives the sequence and shares state with the other coroutines through
 * fields: pulled is set by the tap button event, fishingOver ends the CorckOnWater loop, and
 * destroying corkTrans ends Flying. A catch adds fish by mass, a loss may cost a hook. While the
 * tutorial counter is positive, tips are shown and the player cannot lose.
 */
using UnityEngine;
using System.Collections;
using CnControls;
using Control;
using GameItems;
using GameEvents;

namespace Fishing
{
    public class FishingSystem : MonoBehaviour
    {
        // Обучающие подсказки
        [Header("Обучающие подсказки")]
        [SerializeField]
        private static readonly string[] eduStrings = { "Wait for a bite", "Biting, hooking", "Caught now pull", "fish caught" };

        [Header("Панель для подсекания:")]
        [SerializeField]
        private GameObject panelPull;

        [Header("Панель для свайпа и индикации:")]
        [SerializeField]
        private GameObject panelSwipe;

        [Header("Обучающая панель для подсекания:")]
        [SerializeField]
        GameObject panelEduPull;

        [Header("Обучающая панель для свайпа:")]
        [SerializeField]
        GameObject panelEduSwipe;

        [Header("Движущаяся часть индикации:")]
        [SerializeField]
        private RectTransform panelIndicator;

        [Header("Префаб поплавка:")]
        [SerializeField]
        private GameObject corkPref;

        /// <summary>
        /// Compared with a uniform roll in EndOfFishingBad; at 0.3, roughly three failures in ten
        /// also cost one hook.
        /// </summary>
        [Range(0, 1)]
        [Header("Вероятность потери крючка:")]
        [SerializeField]
        private float chanseToLoseHook = 0.3f;

        /// <summary>
        /// fishMass is the number of Fish items added on a catch; fishSpeed is how many indicator
        /// units per second the fish drags the bar down.
        /// </summary>
        [Header("Варианты рыб:")]
        [SerializeField]
        private FishType[] fishTypes =     // Возможные виды рыб
        {
            new FishType { fishName = "Smallest", fishMass = 1, fishSpeed = 4},
            new FishType { fishName = "Small", fishMass = 2, fishSpeed = 7},
            new FishType { fishName = "Middle", fishMass = 3, fishSpeed = 10},
            new FishType { fishName = "Big", fishMass = 4, fishSpeed = 16},
            new FishType { fishName = "Huge", fishMass = 5, fishSpeed = 22}
        };
        
        /// <summary>
        /// Multiplies the vertical swipe axis each frame before it moves the indicator.
        /// </summary>
        [Header("Чувствительность свайпа:")]
        [SerializeField]
        private float swipeSens = 10;

        /// <summary>
        /// BendFunc walks this many parents up from the line renderer, so the rod hierarchy must be
        /// at least this deep.
        /// </summary>
        [Header("Сегменты удочки (гнущиеся):")]
        [SerializeField]
        private int bendNum = 4;

        [Header("Сила изгиба удочки:")]
        [SerializeField]
        private float bendForce = 1;

        private bool isEdu;
        private Transform corkTrans;
        private Transform player;
        private bool pulled;
        private bool fishingOver;
        private LineRenderer trailCork;
        private IEnumerator startFishing;
        private IEnumerator _flying;

        // Смена состояния для запуска IEnumerator
        private void OnEnable()
        {
            EventManager.Instance.onStartFishing += SetFishing;
            FishingTapButton.pull += Pull;
        }

        private void OnDisable()
        {
            EventManager.Instance.onStartFishing -= SetFishing;
            FishingTapButton.pull -= Pull;
        }

        /// <summary>
        /// Ignores the event while a session runs, because startFishing is cleared only at the end
        /// of StartFishing. Tutorial mode is read from PlayerStats.fishEdu on each start.
        /// </summary>
        private void SetFishing()
        {
            if (startFishing == null)
            {
                if (PlayerStats.instance.fishEdu > 0)
                    isEdu = true;
                else
                    isEdu = false;
                player = GameObject.FindGameObjectWithTag("Player").transform;
                startFishing = StartFishing();
                StartCoroutine(startFishing);
            }
        }

        // Мини-игра, запускается по событию начала рыбалки
        private IEnumerator StartFishing()
        {
            ThirdPersonUserControl playerContr = player.GetComponent<ThirdPersonUserControl>();

            // Sensitivity is saved and set to zero, then restored at the end so camera control
            // returns as before.
            var oldSens = playerContr.Sensetivity;
            playerContr.Sensetivity = 0;        // Отключается возможность управления (поворот камеры)
            pulled = false;
            fishingOver = false;

            Animator anim = player.GetComponent<Animator>();

            // The cork must exist before Flying starts, since Flying loops only while corkTrans is
            // alive.
            CorkCreating();

            _flying = Flying();
            StartCoroutine(_flying);

            // The bite timer starts only once layer 0 reaches the FishingIdle state; until then
            // this loop keeps waiting each frame.
            while (!anim.GetCurrentAnimatorStateInfo(0).IsName("FishingIdle"))
            {
                yield return null;
            }

            yield return WaitForFish();

            if (isEdu)
            {
                panelEduPull.SetActive(true);
                panelEduSwipe.SetActive(true);

                panelEduPull.GetComponent<GestureManager>().StartGesture(GestureManager.GestureType.Tap);
                panelEduSwipe.GetComponent<GestureManager>().StartGesture(GestureManager.GestureType.SlideVertical);
            }
            panelPull.SetActive(true);
            // Returns only after one of the end handlers sets fishingOver.
            yield return CorckOnWater();

            panelPull.SetActive(false);
            panelSwipe.SetActive(false);

            playerContr.Sensetivity = oldSens;
            // Destroying the cork makes Flying leave its loop and reset the line; clearing
            // startFishing lets the next event start a new session.
            Destroy(corkTrans.gameObject); ;
            startFishing = null;
        }
        
        // Включает индикацию поклёвки (после нажатия на клавишу подсечки удочки)
        private IEnumerator CorckOnWater()
        {
            float vertAxis = 0;
            float biteTime = 0;

            // One fish type is drawn for the whole bite; integer Random.Range excludes the upper
            // bound, so every index from 0 to Length - 1 can come up.
            int fishNum = Random.Range(0, fishTypes.Length);

            // Runs until a success or failure handler sets fishingOver.
            while (!fishingOver)
            {
                yield return null;

                var deltaTime = Time.deltaTime;

                if (pulled)
                {
                    panelSwipe.SetActive(true);
                    panelPull.SetActive(false);
                    BendFunc(bendForce * 1.5f + Mathf.Sin(Time.time) * 5);

                    // The swipe moves vertAxis by the negated touch axis times swipeSens, while
                    // the fish drags it down at fishSpeed per second. With the Middle fish at
                    // speed 10 and no swipe, vertAxis falls from 0 to below -15 in about 1.5
                    // seconds and the fish is lost.
                    vertAxis -= CnInputManager.GetAxis("MouseTouchY") * swipeSens * deltaTime;
                    vertAxis -= deltaTime * fishTypes[fishNum].fishSpeed;

                    if (isEdu)
                    {
                        EventManager.Instance.SetTipBlock(false);
                        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane(eduStrings[2]));
                        EventManager.Instance.SetTipBlock(true);
                        // In tutorial mode the fish drag is added back and vertAxis is held at 5
                        // or more, so it can only climb toward a catch.
                        vertAxis += deltaTime * fishTypes[fishNum].fishSpeed;

                        if (vertAxis < 5)
                            vertAxis = 5;
                    }

                    // Above 15 catches the fish and below -15 loses it; both handlers return true,
                    // so the while check ends the loop after this frame's indicator update.
                    if (vertAxis > 15)
                    {
                        Debug.Log(fishTypes[fishNum].fishName);
                        fishingOver = EndOfFishingGood(fishTypes[fishNum].fishMass);


                        if (isEdu)
                        {
                            EventManager.Instance.SetTipBlock(false);
                            EventManager.Instance.SetStaticTip(Localization.GetTutorialLane(eduStrings[3]));
                            panelEduPull.SetActive(false);
                            panelEduSwipe.SetActive(false);

                            // Clearing fishEdu switches tutorial mode off for later sessions.
                            PlayerStats.instance.fishEdu = 0;
                        }
                    }
                    else if (vertAxis < -15)
                    {
                        Debug.Log(fishTypes[fishNum].fishName);
                        fishingOver = EndOfFishingBad();
                    }
                    // Maps vertAxis from -15..15 to a bar height of 0..1, so 0 gives 0.5 and 15
                    // gives 1.
                    panelIndicator.localScale = new Vector3(1, (vertAxis + 15) / 30, 1);
                }
                else
                {
                    // Before the tap the cork bobs and the bite window counts up; more than one
                    // second without a tap loses the fish. In tutorial mode the time is taken back
                    // out, so the window never runs out.
                    biteTime += deltaTime;
                    corkTrans.position += Vector3.up * Mathf.Cos(Time.time * 20) * 1.5f * deltaTime;
                    BendFunc(bendForce * 1.2f + Mathf.Sin(Time.time * 5) * 2.5f);

                    if (isEdu)
                    {
                        EventManager.Instance.SetTipBlock(false);
                        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane(eduStrings[1]));
                        EventManager.Instance.SetTipBlock(true);
                        biteTime -= deltaTime;
                    }
                    if (biteTime > 1)
                        fishingOver = EndOfFishingBad();
                }
            }
        }

        private IEnumerator WaitForFish()
        {
            if (isEdu)          // Если включено обучение
            { 
                // eduStrings is indexed by stage: 0 here while waiting, 1 during the bite window,
                // 2 while pulling, 3 on a catch.
                EventManager.Instance.SetStaticTip(Localization.GetTutorialLane(eduStrings[0]));
                EventManager.Instance.SetTipBlock(true);
            }
            // Integer Random.Range excludes the maximum, so the wait is a whole number of seconds
            // from 3 to 9.
            int waitForFish = Random.Range(3, 10);

            yield return new WaitForSeconds(waitForFish);
        }

        // Функция полета поплавка (вызывается до ожидания поклевки);
        private IEnumerator Flying()
        {
            bool isFlying = true;

            BendFunc(bendForce);

            // Runs until the cork is destroyed at the end of StartFishing; after landing it keeps
            // updating the line ends every frame.
            while (corkTrans)
            {
                yield return new WaitForEndOfFrame();

                if (isFlying && corkTrans)
                {

                    // Each frame the cork aims 0.75 units along its facing and 0.1 down, and
                    // LookAt turns it toward that point, so its path curves further downward with
                    // every step.
                    Vector3 deltaPos = corkTrans.forward * 0.75f + Vector3.down * 0.1f;
                    Vector3 newPos = corkTrans.position + deltaPos;

                    corkTrans.LookAt(newPos);

                    float stepLength = Vector3.Distance(corkTrans.position, newPos);

                    RaycastHit hit;
                    // A ray the length of the step checks ahead before moving, so the cork stops
                    // at water rather than passing through it; any other hit is ignored and the
                    // cork keeps moving.
                    if (Physics.Raycast(corkTrans.position, corkTrans.forward, out hit, stepLength))
                    {
                        if (hit.transform.GetComponent<GameWater>())
                        {
                            // Subtracting the hit point's y places the cork at height zero at the
                            // hit's x and z.
                            corkTrans.position = hit.point - Vector3.up * hit.point.y;
                            isFlying = false;
                        }
                        else
                            corkTrans.position += deltaPos;
                    }
                    else
                        corkTrans.position += deltaPos;
                }

                if (corkTrans)
                {
                    // Point 1 follows the cork and point 0 the line renderer's own position, both
                    // in world space as set on creation.
                    trailCork.SetPosition(1, corkTrans.position);
                    trailCork.SetPosition(0, trailCork.transform.position);
                }
            }

            // Zeroing both points collapses the line and BendFunc(0) straightens the rod once the
            // cork is gone.
            trailCork.SetPosition(1, Vector3.zero);
            trailCork.SetPosition(0, Vector3.zero);
            BendFunc(0);
            StopCoroutine(_flying);
        }

        // Иммитация изгиба удочки
        private void BendFunc(float bendForce)
        {
            // Starting at the line renderer's parent, each of bendNum ancestors gets the same
            // local z angle, so the bend adds up along the chain.
            Transform segment = trailCork.transform.parent;
            for (int i = 0; i < bendNum; i++)
            {
                segment.localEulerAngles = Vector3.forward * bendForce;
                segment = segment.parent;
            }
        }

        // Создание поплавка
        private void CorkCreating()
        {
            corkTrans = Instantiate(corkPref).transform;
            // The cork starts 5 units above the player and faces the player's direction, which
            // sets the cast direction for Flying.
            corkTrans.rotation = player.rotation;

            // The first LineRenderer found under the player is used as the fishing line.
            trailCork = player.GetComponentInChildren<LineRenderer>();
            trailCork.useWorldSpace = true;
            corkTrans.position = player.position + Vector3.up * 5;
        }

        // Функция подсечки (вызывается из кнопки)
        public void Pull()
        {
            // Only sets the flag; CorckOnWater reads it on its next frame.
            pulled = true;
        }

        // Конец рыбалки - ПРОВАЛ
        private bool EndOfFishingBad()
        {
            // The finish event is raised before the hook roll. With chance 0.3, a roll of 0.2
            // loses a hook and a roll of 0.5 does not.
            EventManager.Instance.OnFinishFishing(false);
            if (chanseToLoseHook > Random.Range(0f, 1f))
            {
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.HookLosed, ErrorDialog.ActionType.onlyCansel);
                InventoryDB.inventoryDB.RemoveItem((int)AllItems.Hook, 1);
                EventManager.Instance.OnAddLog((int)AllItems.Hook, 0);
            }
            // The delay coroutine is started on this component, so it runs only while this
            // component stays active.
            StartCoroutine(PlayerAttack.instance.FishingDelay());

            return true;
        }

        // Конец рыбалки - УСПЕХ
        private bool EndOfFishingGood(int fishMass)
        {
            EventManager.Instance.OnFinishFishing(true);
            // fishMass is used as the item count added to the inventory and sent to the log.
            InventoryDB.inventoryDB.AddItem((int)AllItems.Fish, fishMass);
            EventManager.Instance.OnAddLog((int)AllItems.Fish, fishMass);

            StartCoroutine(PlayerAttack.instance.FishingDelay());

            return true;
        }

        // Структура, которая описывает тип рыб и их вес соотвественно
        [System.Serializable]
        public struct FishType
        {
            [Header("Имя рыбы:")]
            public string fishName;

            [Header("Масса рыбы:")]
            public int fishMass;

            [Header("Скорость рыбы:")]
            public float fishSpeed;

            /// <summary>
            /// For building a fish in code; the default fishTypes entries set the fields through
            /// object initializers instead.
            /// </summary>
            public FishType(string name, int mass, float speed)
            {
                fishName = name;
                fishMass = mass;
                fishSpeed = speed;
            }
        }
    }
}
