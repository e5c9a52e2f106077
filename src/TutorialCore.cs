/*
 * Runs a scripted tutorial as a chain of coroutines that advance when private progress flags turn
 * true. Handlers subscribed in OnEnable set those flags when items are added, chosen, equipped or
 * eaten, when the player attacks, crouches, boards a boat or switches battle mode, and when level
 * triggers fire. The coroutines poll the flags once per frame. PlayerStart starts Scripting, which
 * runs the stages in a fixed order, logs an analytics event after most of them and moves the sky
 * clock forward through ChangeTime. HighlightObject moves a shared overlay (back or gestureRoot)
 * next to the UI element being taught. When TutorialTrigger reports the end, END saves a
 * PlayerPrefs marker, fades in an image and starts a new game.
 */
using System.Collections;
using System.Linq;
using CnControls;
using Control;
using GameCook;
using GameEvents;
using GameItems;
using GALMEZA.Patterns;
using Scenario;
using UnityEngine;
using UnityEngine.UI;

public class TutorialCore : MonoBehaviour
{
    /// <summary>
    /// SetAgresive overwrites this field. The battle-mode steps wait first for true and then for
    /// false, so the inspector default decides whether the first "turn on" wait passes at once.
    /// </summary>
    [SerializeField]
    bool isAgressive = true;
    /// <summary>
    /// World position where the pot pointer is spawned in TeachMeGetBucket and TeachMeCook.
    /// </summary>
    [SerializeField]
    Transform holdest;
    [SerializeField]
    private GestureManager gestureManager;
    /// <summary>
    /// Overlay that HighlightObject places over a target (priority 1), where the gesture animation
    /// appears.
    /// </summary>
    [SerializeField]
    private Transform gestureRoot;
    /// <summary>
    /// Overlay that HighlightObject places behind or before a target (priority 0 or -1).
    /// Unhightlight hides it, and END reuses it as the fade image on GameCanvas.
    /// </summary>
    [SerializeField]
    private Transform back;
    [SerializeField]
    private GameObject touchPad;
    [SerializeField]
    private GameObject joystick;
    [SerializeField]
    private GameObject craftButton;
    [SerializeField]
    private GameObject craftMenuButton;
    [SerializeField]
    private GameObject CookingCanvasOpenButton;
    [SerializeField]
    private GameObject controlsButtons;
    [SerializeField]
    private GameObject attackButton;
    [SerializeField]
    private GameObject targetInfo;
    [SerializeField]
    private GameObject statsPanel;
    [SerializeField]
    private GameObject pauseButton;
    [SerializeField]
    private GameObject fastButtons;
    [SerializeField]
    private GameObject fasetUsage;
    /// <summary>
    /// Marker prefab spawned through SmartPool above items to collect and above the pot.
    /// </summary>
    [SerializeField]
    private GameObject pointer;
    [SerializeField]
    private GameObject InventoryCanvas;
    [SerializeField]
    private GameObject GameCanvas;
    [SerializeField]
    private GameObject CookingCanvas;
    [SerializeField]
    private GameObject CraftTab;
    [SerializeField]
    private GameObject InventoryTab;
    [SerializeField]
    private GameObject ClosePlayerTabButton;
    [SerializeField]
    private GameObject InventoryTabButton;
    [SerializeField]
    private GameObject CrouchButton;
    [SerializeField]
    private GameObject AgrButton;
    [SerializeField]
    private GameObject pathtoBananas;
    [SerializeField]
    private GameObject pathToCave;
    [SerializeField]
    private GameObject pathToPot;
    [SerializeField]
    private GameObject leaveTheCavePath;
    /// <summary>
    /// RockFall teleports this transform to targetPosition.
    /// </summary>
    [SerializeField]
    private Transform rock;
    [SerializeField]
    private Transform targetPosition;
    [SerializeField]
    private AudioSource rockAs;

    /// <summary>
    /// The progress flags are written only by the event handlers below and read by the coroutines.
    /// Only axeChoosed and attacked are reset before reuse, so any other wait passes at once if its
    /// event already happened earlier in the run.
    /// </summary>
    private bool bucketFound;
    private bool crouched;
    private bool crouch;
    private bool attacked;
    private bool sharpStoneChoosedInventory;
    private bool sharpStoneChoosed;
    private bool sharpStoneCrafted;
    private bool SharpStoneHasBeenEquiped;
    private bool isOnBort;
    private bool pickupStone;
    private bool pickupStick;
    private bool bucketPickuped;
    private bool meatPickuped;
    private bool waterGathered;
    private bool freshWaterGained;
    private bool roastedMeatGained;
    private bool bananaWasTouched;
    private bool bananaChoosedInventory;
    private bool bananaHasBeenEated;
    private bool bucketEquiped;
    private bool freshWaterHasBeenDrinked;
    private bool axeChoosed;
    private bool axeCrafted;
    private bool axeChoosedInventory;
    private bool axeHasBeenEquiped;
    private bool prStickChoosed;
    private bool prStickCrafted;
    private bool prStickChoosedInventory;
    private bool prStickHasBeenEquiped;
    private bool pickupTree;

    private bool tentPlaced;
    private bool nextDay;
    /// <summary>
    /// Handle to the running TimeTick coroutine, kept so ChangeTime can stop it before starting
    /// another.
    /// </summary>
    private IEnumerator timeTick;

    /// <summary>
    /// Subscribes to static events and EventManager.Instance events. OnDisable removes the same
    /// fifteen handlers, so a disabled component stops receiving progress events.
    /// </summary>
    private void OnEnable()
    {
        PlayerStats.playerStart += PlayerStart;
        EventManager.Instance.onItemAdded += EventItemAdded;
        CraftManager.setInfo += CheckCraftItemChoose;
        GameItems.ContextMenu.onChooseItem += OnInvetoryItemChoose;
        EventManager.Instance.onEquip += LisenItemOnEqiup;
        EventManager.Instance.onEat += LisenItemOnEat;
        GameBoat.OnBoatSeat += IsOnBort;
        TutorialTrigger.tutorialEnd += EndTutorial;
        PlayerAttack.meleAttack += Attacked;
        EventManager.Instance.nextDay += IsNextDay;
        TriggerScript.crouch += EnableCrouch;
        UserControl.onSetCrouch += SetChouched;
        TriggerScript.bucket += BucketFound;
        InputDoubleClick.OnSetAgresive += SetAgresive;
        TriggerScript.rockFall += RockFall;
    }

    private void OnDisable()
    {
        TutorialTrigger.tutorialEnd -= EndTutorial;
        GameBoat.OnBoatSeat -= IsOnBort;
        PlayerStats.playerStart -= PlayerStart;
        TriggerScript.crouch -= EnableCrouch;
        EventManager.Instance.onItemAdded -= EventItemAdded;
        CraftManager.setInfo -= CheckCraftItemChoose;
        GameItems.ContextMenu.onChooseItem -= OnInvetoryItemChoose;
        EventManager.Instance.onEquip -= LisenItemOnEqiup;
        EventManager.Instance.onEat -= LisenItemOnEat;
        PlayerAttack.meleAttack -= Attacked;
        EventManager.Instance.nextDay -= IsNextDay;
        UserControl.onSetCrouch -= SetChouched;
        TriggerScript.bucket -= BucketFound;
        InputDoubleClick.OnSetAgresive -= SetAgresive;
        TriggerScript.rockFall -= RockFall;
    }

    /// <summary>
    /// The sound plays only the first time, because rockAs is cleared after Play. Later calls still
    /// move the rock but stay silent.
    /// </summary>
    private void RockFall()
    {
        rock.position = targetPosition.position;
        if (rockAs != null)
        {
            rockAs.Play();
            rockAs = null;
        }
    }

    private void SetAgresive(bool isAgressive)
    {
        this.isAgressive = isAgressive;
    }

    private void BucketFound()
    {
        bucketFound = true;
    }

    /// <summary>
    /// Sets the flag whatever state is passed, so the first crouch toggle ends the wait in Crouch.
    /// </summary>
    private void SetChouched(bool state)
    {
        crouched = true;
    }

    private void EndTutorial()
    {
        StartCoroutine(END());
    }

    /// <summary>
    /// Writes the PlayerPrefs "Tutorial" marker before the fade and the scene load.
    /// </summary>
    private IEnumerator END()
    {
        PlayerPrefs.SetFloat("Tutorial", 1);
        yield return null;
        // Reparents back under GameCanvas, shows it and makes it fully transparent so AlphaFade
        // starts from clear. The new game loads only after the one-second fade coroutine
        // completes.
        back.SetParent(GameCanvas.transform);
        back.gameObject.SetActive(true);
        Image img = back.GetComponent<Image>();
        img.color = Color.clear;
        yield return ExclusiveAddingItems.AlphaFade(img, true, 1f);
        LevelLoader.Instance.NewGame("island_gamescene_scenes");
    }

    /// <summary>
    /// Called by a level trigger. It reveals the crouch button that Scripting hid and releases the
    /// first wait in Crouch.
    /// </summary>
    private void EnableCrouch()
    {
        CrouchButton.SetActive(true);
        crouch = true;
    }

    private void Attacked()
    {
        attacked = true;
    }

    private void IsNextDay()
    {
        nextDay = true;
    }

    private void IsOnBort(bool states)
    {
        isOnBort = states;
    }

    /// <summary>
    /// Equip events set flags for the sharp stone, axe, processed stick and bucket. Other ids are
    /// ignored.
    /// </summary>
    private void LisenItemOnEqiup(int id)
    {
        if (id == (int)AllItems.SharpStone)
        {
            SharpStoneHasBeenEquiped = true;
        }

        if (id == (int)AllItems.MakeshiftStoneAxe)
        {
            axeHasBeenEquiped = true;
        }

        if (id == (int)AllItems.ProcessedStick)
        {
            prStickHasBeenEquiped = true;
        }
        if (id == (int)AllItems.Bucket)
        {
            bucketEquiped = true;
        }
    }

    /// <summary>
    /// Eat events set flags only for banana and fresh water.
    /// </summary>
    private void LisenItemOnEat(int id)
    {
        if (id == (int)AllItems.Banana)
        {
            bananaHasBeenEated = true;
        }

        if (id == (int)AllItems.FreshWater)
        {
            freshWaterHasBeenDrinked = true;
        }
    }

    /// <summary>
    /// Inventory context-menu choices set flags for the sharp stone, axe and banana only.
    /// </summary>
    private void OnInvetoryItemChoose(int id)
    {
        if (id == (int)AllItems.SharpStone)
        {
            sharpStoneChoosedInventory = true;
        }

        if (id == (int)AllItems.MakeshiftStoneAxe)
        {
            axeChoosedInventory = true;
        }

        if (id == (int)AllItems.Banana)
        {
            bananaChoosedInventory = true;
        }
    }

    /// <summary>
    /// Craft-menu selections arrive here as DB_Core entries. Only the ids of the sharp stone, axe
    /// and processed stick matter.
    /// </summary>
    private void CheckCraftItemChoose(DB_Core item)
    {
        if (item.id == (int)AllItems.SharpStone)
        {
            sharpStoneChoosed = true;
        }

        if (item.id == (int)AllItems.MakeshiftStoneAxe)
        {
            axeChoosed = true;
        }

        if (item.id == (int)AllItems.ProcessedStick)
        {
            prStickChoosed = true;
        }

    }

    /// <summary>
    /// Handles every item added to the inventory and sets one progress flag per tracked item id.
    /// Ids not listed here are ignored.
    /// </summary>
    private void EventItemAdded(int id)
    {
        switch (id)
        {
            case (int)AllItems.Stone:
                pickupStone = true;
                break;
            case (int)AllItems.Stick:
                pickupStick = true;
                break;
            case (int)AllItems.Bucket:
                bucketPickuped = true;
                break;
            case (int)AllItems.Meat:
                meatPickuped = true;
                break;
            case (int)AllItems.BadWater:
                waterGathered = true;
                break;
            case (int)AllItems.FreshWater:
                freshWaterGained = true;
                break;
            case (int)AllItems.RoastedMeat:
                roastedMeatGained = true;
                break;
            case (int)AllItems.Banana:
                bananaWasTouched = true;
                break;
            // The Tent flag turns on when a Tent item is added to the inventory, which is what
            // TeachMePlacing waits for.
            case (int)AllItems.Tent:
                tentPlaced = true;
                break;
            case (int)AllItems.SharpStone:
                sharpStoneCrafted = true;
                break;
            case (int)AllItems.MakeshiftStoneAxe:
                axeCrafted = true;
                break;
            case (int)AllItems.ProcessedStick:
                prStickCrafted = true;
                break;
            // A Torch item being added is what ends the chopping wait in TeachMeChoping.
            case (int)AllItems.Torch:
                pickupTree = true;
                break;
        }
    }

    private void SetPickupTip()
    {
    }

    private void PlayerStart()
    {
        StartCoroutine(Scripting());
    }

    /// <summary>
    /// pauseButton gets the opposite state, so SetActiveAll(false) hides every control the tutorial
    /// will teach and leaves the pause button visible.
    /// </summary>
    void SetActiveAll(bool state)
    {
        touchPad.SetActive(state);
        controlsButtons.SetActive(state);
        targetInfo.SetActive(state);
        statsPanel.SetActive(state);
        pauseButton.SetActive(!state);
        fastButtons.SetActive(state);
        fasetUsage.SetActive(state);
    }

    /// <summary>
    /// Adds Time.deltaTime * timeSpeed hours per frame until Hour reaches the target. At speed 0.1,
    /// going from 10 to 12 takes about 20 seconds of real time. If Hour is already at or past the
    /// target, the loop never runs and the clock is unchanged.
    /// </summary>
    IEnumerator TimeTick(int time, float timeSpeed)
    {
        while (TOD_Sky.Instance.Cycle.Hour < time)
        {
            yield return null;
            TOD_Sky.Instance.Cycle.Hour += Time.deltaTime*timeSpeed;
        }
        
        // Clears the handle at the end so the next ChangeTime finds nothing left to stop.
        StopCoroutine(timeTick);
        timeTick = null;
    }
    
    /// <summary>
    /// Stops any earlier tick so that only one coroutine moves the clock. For example,
    /// ChangeTime(14) while the clock is still heading for 12 drops the 12 target and runs toward
    /// 14 from the current hour.
    /// </summary>
    void ChangeTime(int newTime)
    {
        if (timeTick != null)
        {
            StopCoroutine(timeTick);
            timeTick = null;
        }

        timeTick = TimeTick(newTime, 0.1f);
        StartCoroutine(timeTick);
    }

    IEnumerator Scripting()
    {
        // Stat decay is paused until TeachMeGetBucket restarts it. The crouch button stays hidden
        // until the crouch trigger fires.
        CrouchButton.SetActive(false);
        PlayerStats.instance.StopStatsTick();
        // Waits for the game canvas before hiding controls, so SetActiveAll acts on the visible
        // HUD.
        while (!GameCanvas.activeSelf)
        {
            yield return null;
        }
        SetActiveAll(false);
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "Start", string.Empty, "1");

        yield return TeachMeMove();
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "TeachMeMove", string.Empty, "1");
        yield return TeachMeRotate();
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "TeachMeRotate", string.Empty, "1");
        ChangeTime(12);
        yield return TeachMeTouchingAnyBananas();
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "TeachMeTouchingAnyBananas", string.Empty, "1");
        
        // The crouch stage runs without its own analytics event. The bucket stage follows
        // immediately and depends on the player having reached the cave.
        ChangeTime(14);
        yield return Crouch();
        yield return TeachMeGetBucket();
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "TeachMeGetBucket", string.Empty, "1");
        ChangeTime(16);
        yield return TeachMeCraftAxe();
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "TeachMeCraftAxe", string.Empty, "1");
        ChangeTime(18);
        yield return TeachMeChoping(); 
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "TeachMeChoping", string.Empty, "1");
        ChangeTime(22);
        yield return TeachMePlacing();
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "TeachMePlacing", string.Empty, "1");
        yield return TeachMeAttack();
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "TeachMeAttack", string.Empty, "1");
        ChangeTime(10);
        yield return TeachMeHunt();
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "TeachMeHunt", string.Empty, "1");
        ChangeTime(12);
        // Boating is the last stage. Scripting then only sets the clock, and the scene change
        // comes from the TutorialTrigger end event handled by EndTutorial.
        yield return TeachMeBoating();
        MySingleton.Instance.googleAnalytics.LogEvent("Tutorial", "TeachMeBoating", string.Empty, "1");
        ChangeTime(14);
    }

    IEnumerator TeachMeMove()
    {

        // Puts back right behind the joystick (priority 0) and the gesture overlay on top of it
        // (priority 1), then waits for real movement.
        HighlightObject(joystick.transform, back, 0);
        HighlightObject(joystick.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.SlideAllAxis);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Slide to move."));
        yield return MoveCheck();
    }

    IEnumerator TeachMeRotate()
    {

        // The touch pad was hidden by SetActiveAll(false) and is shown here, before the rotation
        // gesture is pointed at it.
        touchPad.SetActive(true);
        HighlightObject(touchPad.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.SlideHorizontal);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Slide to Rotate."));
        yield return RotateCheck();
        // Hides the gesture after rotation. TeachMeGetBucket turns it back on before the pot step.
        gestureManager.gameObject.SetActive(false);
    }
    
    IEnumerator TeachMeTouchingAnyBananas()
    {

        pathtoBananas.SetActive(true);
        PickupTrigger.pickupTriggerEnter += SetPickupTip;
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Take a banana"));

        // Takes a snapshot list of every banana in the scene. Each one gets a pointer that is
        // parented to it so the pointer follows it, and all of them are cleared as soon as any
        // banana reaches the inventory.
        var allBananas = FindObjectsOfType<DB_Item>().Where(item => item.id == (int)AllItems.Banana).ToList();
        foreach (var banana in allBananas)
        {
            GameObject go = SmartPool.Instance.Spawn(pointer, banana.transform.position, Quaternion.identity);
            go.transform.parent = banana.transform;
            banana.SetPointer(go);
        }

        while (!bananaWasTouched)
        {
            yield return null;
        }
        foreach (var banana in allBananas)
        {
            banana.DespawnPointer(); 
        }
        // Removes the SetPickupTip subscription added at the start of this stage, so the pickup
        // hook is only live while pointers are shown.
        PickupTrigger.pickupTriggerEnter -= SetPickupTip;


        pathtoBananas.SetActive(false);
        // The player menu and the inventory tab are opened as sub-steps before the banana can be
        // chosen and eaten.
        yield return TeachMeOpenPlayerMenu();
        yield return TeachMeOpenInventory();

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Tap on banana to eating it"));
        while (!bananaChoosedInventory)
        {
            yield return null;
        }
        EventManager.Instance.SetStaticTip("Eat it");
        while (!bananaHasBeenEated)
        {
            yield return null;
        }
        // After eating, the stats panel appears and the stats are reset to their defaults, with
        // stat decay still paused.
        statsPanel.SetActive(true);
        PlayerStats.instance.SetDefaultStats();
        yield return OpenGameScreen();
    }

    IEnumerator Crouch()
    {

        // The cave path stays visible until the player crouches. The crouch button is highlighted
        // only after the trigger has enabled it.
        pathToCave.SetActive(true);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("It seems there is a cave forward!"));
        while (!crouch)
        {
            yield return null;
        }
        HighlightObject(CrouchButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        while (!crouched)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);
		pathToCave.SetActive(false);
    }
    
    IEnumerator TeachMeGetBucket()
    {
        // bucketFound comes from a level trigger. bucketPickuped needs the Bucket item to actually
        // reach the inventory.
        while (!bucketFound)
        {
            yield return null;
        }

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("WOW! Its a bucket!"));
        while (!bucketPickuped)
        {
            yield return null;
        }

        yield return TeachMeOpenPlayerMenu();
        yield return TeachMeOpenInventory();

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Equip bucket"));
        while (!bucketEquiped)
        {
            yield return null;
        }

        // The control buttons, hidden since Scripting began, appear once the bucket is equipped so
        // the water can be tapped.
        controlsButtons.SetActive(true);

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Tap on any water."));
        while (!waterGathered)
        {
            yield return null;
        }

        // Stat decay starts here for the first time since Scripting stopped it.
        PlayerStats.instance.StartStatsTick();
        PlayerStats.instance.SetDefaultStats();

        pathToPot.SetActive(true);
        //Find pot and drink!!!!!!!!!
        GameObject point = SmartPool.Instance.Spawn(pointer, holdest.position, Quaternion.identity);
      
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Come to") + " " + Localization.GetItemName(AllItems.CookingPot.ToString()));
        
        
        // Polls until the inventory reports a pot in range, then shows the gesture again, since it
        // was hidden after rotation.
        while (InventoryDB.instance.nearestPot == null) 
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(true);

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Open cooking menu"));
	    pathToPot.SetActive(false);
        HighlightObject(CookingCanvasOpenButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        while (!CookingCanvas.activeSelf)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);

        SmartPool.Instance.Despawn(point);

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Choose") +" " + Localization.GetItemName(AllItems.FreshWater.ToString()));
        // Waits for any slot first so the id check below never reads from a missing slot. The
        // second loop then waits for the fresh-water recipe in particular.
        while (CookingSystem.instance.activeCookingSlot == null ) 
        {
            yield return null;
        }
        while (CookingSystem.instance.activeCookingSlot.id != (int)AllItems.FreshWater)
        {
            yield return null;
        }

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Press cook button"));
        while (!freshWaterGained)
        {
            yield return null;
        }   

        // Only the player menu is opened before drinking. The inventory tab is not forced this
        // time.
        yield return TeachMeOpenPlayerMenu();
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Drink pure water"));
        while (!freshWaterHasBeenDrinked)
        {
            yield return null;
        }

        //Drink success

        yield return OpenGameScreen();
    }

    IEnumerator TeachMeCraftAxe()
    {
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("You need axe"));
        // Gives the player three seconds to read the tip before the menu highlight appears.
        yield return new WaitForSeconds(3f);
        yield return TeachMeOpenPlayerMenu();
        yield return TeachMeOpenCraft();
        // Sets up the craft slots with a count of 3 before the player searches for the axe recipe.
        GameItems.CraftManager.instance.CreatSlots(3);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Find axe and tap on it."));
        while (!axeChoosed)
        {
            yield return null;
        }
        // The player must select the axe and then the sharp stone in the craft menu before the
        // stone hunt begins.
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Axe need a sharp stown, find it"));
        while (!sharpStoneChoosed)
        {
            yield return null;
        }
        yield return OpenGameScreen();

        PickupTrigger.pickupTriggerEnter += SetPickupTip;
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("You need a stown for assembly"));
        // Same pointer pattern as the bananas: one marker per Stone item, cleared once a Stone is
        // added to the inventory.
        var allStones = FindObjectsOfType<DB_Item>().Where(item => item.id == (int)AllItems.Stone);
        foreach (var stone in allStones)
        {
            GameObject go = SmartPool.Instance.Spawn(pointer, stone.transform.position, Quaternion.identity);
            go.transform.parent = stone.transform;
            stone.SetPointer(go);
        }
        while (!pickupStone)
        {
            yield return null;
        }
        foreach (var stone in allStones)
        {
            stone.DespawnPointer();
        }
        PickupTrigger.pickupTriggerEnter -= SetPickupTip;
        yield return TeachMeOpenPlayerMenu();
        yield return TeachMeOpenCraft(); 
        
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Press craft button."));
        HighlightObject(craftButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        while (!sharpStoneCrafted)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);
        
        PickupTrigger.pickupTriggerEnter += SetPickupTip;
        // Only one Stick pickup is needed to end this wait, even though the tip asks for two.
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Find 2 sticks"));
        var allSticks = FindObjectsOfType<DB_Item>().Where(item => item.id == (int) AllItems.Stick).ToList();
        foreach (var stick in allSticks)
        {
            GameObject go = SmartPool.Instance.Spawn(pointer, stick.transform.position, Quaternion.identity);
            go.transform.parent = stick.transform;
            stick.SetPointer(go);
        }
        while (!pickupStick)
        {
            yield return null;
        }
        foreach (var stick in allSticks)
        {
            stick.DespawnPointer();
        }
        PickupTrigger.pickupTriggerEnter -= SetPickupTip;
        yield return TeachMeOpenPlayerMenu();
        yield return TeachMeOpenCraft();

        // axeChoosed has been true since the first selection above, so it is reset here. Without
        // this the wait would pass at once instead of waiting for a fresh selection.
        axeChoosed = false;
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Find axe and tap on it."));
        while (!axeChoosed)
        {
            yield return null;
        }
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Press craft button."));
        HighlightObject(craftButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        while (!axeCrafted)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);

        // After crafting, the inventory tab is opened so the new axe can be chosen and equipped.
        // The player menu is expected to still be open.
        yield return TeachMeOpenInventory();

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Tap on axe to equip it."));
        while (!axeChoosedInventory)
        {
            yield return null;
        }
        EventManager.Instance.SetStaticTip(" equip  ");
        while (!axeHasBeenEquiped)
        {
            yield return null;
        }
    }

    IEnumerator TeachMeChoping()
    {
        // The path out of the cave stays on until a Torch is obtained. The fast-usage bar is
        // revealed for the battle-mode button.
        leaveTheCavePath.SetActive(true);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Leave tha cave!"));
        yield return new WaitForSeconds(3f);
        fasetUsage.SetActive(true);
        HighlightObject(AgrButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Turn on battle mode"));
        // Passes at once if battle mode is already on, as with the inspector default. The step
        // then waits for a Torch and finally for battle mode to be switched off.
        while (!isAgressive)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Tap on tree for chope"));
        while (!pickupTree)
        {
            yield return null;
        }
        leaveTheCavePath.SetActive(false);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Turn off agressive mode."));
        HighlightObject(AgrButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        while (isAgressive)
        {
            yield return null;
        }
    }

    IEnumerator TeachMePlacing()
    {
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Find more stick and craft a tent"));
        while (!tentPlaced)
        {
            yield return null;
        }
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Build it and sleep"));
        // Sets the sky day counter to 1 and waits until it reaches 2, so exactly one day rollover
        // is needed, however it happens.
        TOD_Sky.Instance.Cycle.Day = 1;
        while (TOD_Sky.Instance.Cycle.Day < 2)
        {
            yield return null;
        }
    }

    IEnumerator TeachMeAttack()
    {
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Hunting..."));
        yield return new WaitForSeconds(3f);
        
        HighlightObject(AgrButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Turn on battle mode"));
        while (!isAgressive)
        {
            yield return null;
        }
        // Clears attacks recorded earlier in the tutorial, so only a melee attack made after
        // battle mode is turned on ends this step.
        attacked = false;
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Tap on any object to attack."));
        while (!attacked)
        {
            yield return null;
        }
        // The gesture is hidden only after the attack, so the highlight on the battle button stays
        // up during the whole step.
        gestureManager.gameObject.SetActive(false);        
    }

    IEnumerator TeachMeHunt()
    {
        // Needs a Meat item added to the inventory, followed by battle mode being turned off.
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Try to find some") + " " +
            Localization.GetItemName(AllItems.Meat.ToString()));
        while (!meatPickuped)
        {
            yield return null;
        }
        
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Turn off agressive mode."));
        while (isAgressive)
        {
            yield return null;
        }
    }

    IEnumerator TeachMeBoating()
    {
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Come to boat and tap on it."));
        // The seat state can flip back to false, but this loop only needs it to be true on one
        // frame.
        while (!isOnBort)
        {
            yield return null;
        }

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Leave this island."));
    }

    /// <summary>
    /// Between choosing the sharp stone and equipping it, the tips panel is hidden through
    /// TipsController.
    /// </summary>
    IEnumerator TeachMeEquipSharpStone()
    {
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Tap on sharp stone to equip it."));
        while (!sharpStoneChoosedInventory)
        {
            yield return null;
        }
        TipsController.instance.SetActive(false);
        while (!SharpStoneHasBeenEquiped)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Restarts stats, points at the pot and follows the same open-menu, choose-slot, cook sequence
    /// as the fresh-water part of TeachMeGetBucket, here for roasted meat.
    /// </summary>
    IEnumerator TeachMeCook()
    {
        statsPanel.SetActive(true);
        PlayerStats.instance.StartStatsTick();
        PlayerStats.instance.SetDefaultStats();

        GameObject point = SmartPool.Instance.Spawn(pointer, holdest.position, Quaternion.identity);

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Come to") + " " + Localization.GetItemName(AllItems.CookingPot.ToString()));
        while (InventoryDB.instance.nearestPot == null)
        {
            yield return null;
        }

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Open cooking menu"));
        HighlightObject(CookingCanvasOpenButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        while (!CookingCanvas.activeSelf)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);
        
        SmartPool.Instance.Despawn(point);


        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Choose") + " " + Localization.GetItemName(AllItems.RoastedMeat.ToString()));
        // The null wait comes first so the id check that follows never reads from a missing slot.
        while (CookingSystem.instance.activeCookingSlot == null)
        {
            yield return null;
        }
        Debug.Log("!!!!!!!!!!");
        while (CookingSystem.instance.activeCookingSlot.id != (int)AllItems.RoastedMeat)
        {
            yield return null;
        }
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Press cook button"));
        while (!roastedMeatGained)
        {
            yield return null;
        }

        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Выпей воду"));
        while (!roastedMeatGained)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Walks through crafting a sharp stone: select it in the craft menu, then press the
    /// highlighted craft button until the item arrives.
    /// </summary>
    IEnumerator TeachMeCraftSHarpStone()
    {

        GameItems.CraftManager.instance.CreatSlots(3);
        
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Find") + " " +
            Localization.GetItemName(AllItems.SharpStone.ToString()) + " " + Localization.GetTutorialLane("and tap on it."));
        while (!sharpStoneChoosed)
        {
            yield return null;
        }
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Press craft button."));
        HighlightObject(craftButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        while (!sharpStoneCrafted)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Marks every Stone item with a pointer and clears them all once any Stone reaches the
    /// inventory.
    /// </summary>
    IEnumerator TeachMePickup()
    {
        PickupTrigger.pickupTriggerEnter += SetPickupTip;
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Come to stone."));
        var allStones = FindObjectsOfType<DB_Item>().Where(item => item.id == (int) AllItems.Stone).ToList();
        foreach (var stone in allStones)
        {
            GameObject go = SmartPool.Instance.Spawn(pointer, stone.transform.position, Quaternion.identity);
            go.transform.parent = stone.transform;
            stone.SetPointer(go);
        }
        while (!pickupStone)
        {
            yield return null;
        }
        foreach (var stone in allStones)
        {
            stone.DespawnPointer();
        }
        PickupTrigger.pickupTriggerEnter -= SetPickupTip;
    }

    IEnumerator TeachMeOpenPlayerMenu()
    {
        // Places back one sibling before the fast buttons and the gesture on top of them. The fast
        // buttons are shown because SetActiveAll(false) hid them. Once the inventory canvas opens,
        // both the gesture and back are hidden.
        HighlightObject(fastButtons.transform, back, -1);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Open game menu."));
        fastButtons.SetActive(true);
        HighlightObject(fastButtons.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        while (!InventoryCanvas.activeSelf)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);
        Unhightlight();
    }

    IEnumerator TeachMeOpenInventory()
    {
        // Forces the tab off first, so the wait ends only when the player opens it through the
        // button, even if it was already open.
        InventoryTab.SetActive(false);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Open Inventory panel."));
        HighlightObject(InventoryTabButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        while (!InventoryTab.activeSelf)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);
    }

    IEnumerator TeachMeOpenCraft()
    {
        // Same forced reset as the inventory tab, so the highlighted craft-menu button must
        // actually be pressed.
        CraftTab.SetActive(false);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Open craft menu."));
        HighlightObject(craftMenuButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        while (!CraftTab.activeSelf)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);
    }
    /// <summary>
    /// Highlights the close button and waits until the game canvas is active again.
    /// </summary>
    IEnumerator OpenGameScreen()
    {

        HighlightObject(ClosePlayerTabButton.transform, gestureRoot, 1);
        gestureManager.StartGesture(GestureManager.GestureType.Tap);
        EventManager.Instance.SetStaticTip(Localization.GetTutorialLane("Go back to Game Screen."));
        while (!GameCanvas.activeSelf)
        {
            yield return null;
        }
        gestureManager.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts time only on frames where both the horizontal and vertical move axes are nonzero. The
    /// total need not be continuous, and the step ends once it passes one second, about 61 diagonal
    /// frames at 60 fps. The first such frame hides back.
    /// </summary>
    IEnumerator MoveCheck()
    {
        float moveTime = 0f;
        while (true)
        {
            if (CnInputManager.GetAxis(ThirdPersonUserControl.instance.horizontalAxisMove) != 0 && CnInputManager.GetAxis(ThirdPersonUserControl.instance.verticalAxisMove) != 0)
            {
                moveTime += Time.deltaTime;
                Unhightlight();

            }
            
            if (moveTime > 1f)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same accumulation as MoveCheck, using the camera axes and a half-second threshold.
    /// </summary>
    IEnumerator RotateCheck()
    {
        float rotateTime = 0f;
        while (true)
        {
            if (CnInputManager.GetAxis(ThirdPersonUserControl.instance.horizontalAxisCamera) != 0 && CnInputManager.GetAxis(ThirdPersonUserControl.instance.verticalAxisCamera) != 0)
            {
                rotateTime += Time.deltaTime;
                Unhightlight();
            }
            
            if (rotateTime > 0.5f)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Moves the overlay to the target's parent and sets its sibling index to the target's index
    /// plus priority. With the target at index 3 and the overlay coming from another parent:
    /// priority 1 gives index 4, drawn over the target and moved onto its position; priority 0
    /// takes index 3 and pushes the target to 4, so the target draws above it; -1 gives index 2.
    /// </summary>
    private void HighlightObject(Transform targetTranform, Transform overlay, int priority)
    {
        overlay.gameObject.SetActive(true);
        // SetParent keeps the world transform by default, so for priorities 0 and -1 the overlay
        // keeps its world position. The local scale is reset to one afterwards to match the new
        // parent.
        overlay.SetParent(targetTranform.parent);
        overlay.SetSiblingIndex(targetTranform.GetSiblingIndex() + priority);
        if(priority == 1)
            overlay.position = targetTranform.position;
        overlay.localScale = Vector3.one;

    }

    /// <summary>
    /// Hides only back. The gesture overlay is hidden separately by deactivating gestureManager's
    /// object.
    /// </summary>
    private void Unhightlight()
    {
        back.gameObject.SetActive(false);
    }
}
