/*
 * Drives the cooking panel: it shows the temperature of the pot the player enters, shows the name,
 * image, craft time and ingredient slots of the chosen dish, and sends the chosen dish's id out
 * when the cook button is pressed. SetInfo must run before CookButton can raise anything, because
 * it stores the chosen item in activeCookingSlot, and CookButton reads only that field. The pot
 * info arrives through the CookingPot.onCookingTriggerEnter static event. The ingredient list
 * comes from InventoryDB.cookDB, looked up by the dish's name.
 */
using UnityEngine;
using GameItems;
using UnityEngine.UI;
using GameEvents;

namespace GameCook
{
    /// <summary>
    /// With ExecuteInEditMode, Awake, OnEnable and OnDisable also run in the editor, so instance
    /// and the pot subscription are set up there too.
    /// </summary>
    [ExecuteInEditMode]
    public class CookingSystem:MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the last instance that woke; a second CookingSystem in the scene takes
        /// this slot over.
        /// </summary>
        public static CookingSystem instance;
        [SerializeField] private InventoryDB DB;
        [SerializeField] private Text firetext;
        [SerializeField] private Text itemName;
        [SerializeField] private Image itemImage;
        [SerializeField] private Text temperatureText;
        [SerializeField] private Image temperatureFill;
        [SerializeField] private Transform craftRoot;
        /// <summary>
        /// The dish chosen through SetInfo; until then it stays null, and CookButton shows the
        /// empty-recipe error instead of raising the cook event.
        /// </summary>
        public GameItems.DB_Core activeCookingSlot;
        public GameObject prefab;

        private void Awake()
        {
            instance = this;
        }

        void OnEnable()
        {
            // The handler is added here and removed in OnDisable, so a disabled panel does not
            // keep updating its texts from pot events.
            CookingPot.onCookingTriggerEnter += SetCookingPotInfo;
        }

        void OnDisable()
        {
            CookingPot.onCookingTriggerEnter -= SetCookingPotInfo;
        }

        private void SetCookingPotInfo(CookingPot e)
        {
            // The bar's fill comes from the pot's own GetTemperatureFill, while the text shows the
            // raw temperature value.
            temperatureFill.fillAmount = e.GetTemperatureFill();
            temperatureText.text = e.temperature.ToString();
        }

        public void CookButton()
        {
            if (activeCookingSlot != null)
                Debug.LogError(activeCookingSlot.id);
            if (activeCookingSlot != null)
            {
                // Listeners receive only the dish id; what gets cooked is up to the subscribers of
                // EventManager.onCookButton.
                EventManager.Instance.OnCookButton(activeCookingSlot.id);
            }
            else
            {
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.EmptyCraftRecepie, ErrorDialog.ActionType.onlyCansel);
            }
        }

        public void SetInfo(DB_Core item)
        {
            activeCookingSlot = item;
            // The shared InventoryDB's RemovingSlots runs on craftRoot before the new dish's
            // ingredient slots are added under it.
            InventoryDB.instance.RemovingSlots(craftRoot, true);
            itemName.text = Localization.GetItemName(DB_Core.IdToName(item.id));
            itemImage.sprite = DB_Core.GetItemSprite(DB_Core.IdToName(item.id));
            // Turning the colour to white makes the image show its new sprite with no tint.
            itemImage.color = Color.white;
            firetext.text = DataService.GetItemData(item.id).craftTime.ToString();
            // The dish id becomes a name with IdToName, and that name is the key into the cooking
            // table; each returned entry yields one slot showing its name and count.
            foreach (var recep in InventoryDB.cookDB.GetTableData(DB_Core.IdToName(item.id)))
            {
                var slotGO = Instantiate(prefab);
                slotGO.transform.SetParent(craftRoot);
                // SetParent keeps the world transform by default, so the scale is reset here to
                // make the slot match the layout under craftRoot.
                slotGO.transform.localScale = Vector3.one;
                // The prefab must carry a BaseSlot component, since both calls use GetComponent
                // without a null check.
                slotGO.GetComponent<BaseSlot>().InitializeSlot(recep.name, recep.count);
                slotGO.GetComponent<BaseSlot>().SetActiveCountText(true);
            }
        }

    }
}
