/*
 * Keeps the player's survival stats (health, food, water and warmth) and drains or restores them
 * once per real-time second in a coroutine. Triggers tagged as fire places decide whether a
 * burning fire is near, which adds warmth. Gold is stored in PlayerPrefs and mirrored in a byte
 * array. Static events tell subscribers when the player starts and on every frame. Awake sets the
 * static instance, which PlayerStart later reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Patterns;
using GameItems;
using GameEvents;

public class PlayerStats : EnviromentObject
{
    public const string GOLD_KEY = "GOLD";

    public static PlayerStats instance;

    [HeaderAttribute("Player Stats")]
    public static float maxHealth = 600;
    public static float maxEat = 1500;
    /// <summary>
    /// Derived from day length when the class loads; for example, a dayLong of 600 gives 1800 - 600
    /// = 1200.
    /// </summary>
    public static float maxWater = SunController.dayLong * 3 - maxHealth;
    public static float maxWarmLevel = 1800;
    public static float maxStamina = 300;

    /// <summary>
    /// Uses the same formula as maxWater and starts at half of it.
    /// </summary>
    public float water_Level = ((SunController.dayLong * 3) - maxHealth) / 2;
    public float stamina_Level = 150;
    public float health_Level =  600f;
    public float eat_Level = 800;
    public float warm_Level = 900;
    public float fishEdu = 1;

    [HeaderAttribute("Player Gold")]
    protected byte[] byteGoldValue ;

    public int goldValue
    {
        get 
        {
            if(byteGoldValue == null)
            {
                // A null array becomes the bytes of 0, so reading before any set returns 0.
                byteGoldValue = System.BitConverter.GetBytes(0);
            }
            return System.BitConverter.ToInt32(byteGoldValue,0);
        }
        set
        {
            byteGoldValue = System.BitConverter.GetBytes(value);
        }
    }
    

    #region Private variables



    readonly string[] _coldMsgs = new string[]{"I feel so cold!"};
    readonly string[] _hotMsgs = new string[] { "It's so hot!" };
    readonly string[] _eatMsgs = new string[] { "Im so hungry" };
    readonly string[] _waterMsgs = new string[] { "I need some water" };


    private bool _isFireNear;
    private bool _isSwiming;
    IEnumerator damageIndicator;
    List<GameFire> nearFire = new List<GameFire>();

    #endregion
    private float _addSpeed;
    public Vector3 spawnPlace;

    /// <summary>
    /// The new modifier hides base members that have the same names.
    /// </summary>
    public new static string firePlaceTag = "FirePlace";
    public new static string playerTag = "Player";

    #region SingleTon

    /// <summary>
    /// Static events; PlayerStart and PlayerUpdate log an error and return if no one has
    /// subscribed.
    /// </summary>
    public static event System.Action playerStart;
    public static event System.Action playerUpdate;

    public static void PlayerStart()
    {
        if (playerStart == null)
        {
            Debug.LogError("playerStart == null");
            return;
        }
        // Records the start position, which SetDefaultPosition later restores.
        instance.spawnPlace = instance.transform.position;
        playerStart();
    }

    public static void PlayerUpdate()
    {
        if (playerUpdate == null)
        {
            Debug.LogError("playerUpdate == null");
            return;
        }
        playerUpdate();
    }

    #endregion

    void Update()
    {
        PlayerUpdate();
    }

    void Awake()
    {
        instance = this;

        // Created ahead of time so the first IndicateDamage call has a coroutine to pass to
        // StopCoroutine.
        damageIndicator = indicateDamage();
    }

    IEnumerator _stats;

    IEnumerator Start()
    {
        // Waits one frame so other components' Start methods can subscribe to playerStart before
        // it fires.
        yield return null;

        PlayerStart();

        StartStatsTick();

        if (PlayerPrefs.HasKey(GOLD_KEY))
        {
            // Adding 0 reloads the saved gold into goldValue and broadcasts it.
            AddGold(0);
        }
    }

    public void StartStatsTick()
    {
        // This guard keeps a second tick loop from running at the same time.
        if (_stats != null)
            return;
        _stats = StatsTick();
        StartCoroutine(_stats);
    }

    public void StopStatsTick()
    {
        if (_stats == null)
            return;
        StopCoroutine(_stats);
        _stats = null;
    }

    public void LoadWaterValue(int waterLevel)
    {
        water_Level = waterLevel;
    }
    public override void OnEnable()
    {
        // OnEnable runs before Start, so EventManager.Instance must already exist.
        EventManager.Instance.onEat += Eating;
        EventManager.Instance.addGold += AddGold;

        UserControl.onSetSwim += SetSwim;
    }

    void OnDisable()
    {
        UserControl.onSetSwim -= SetSwim;
        EventManager.Instance.onEat -= Eating;
        EventManager.Instance.addGold -= AddGold;
    }

    void SetSwim(bool state)
    {
        _isSwiming = state;
    }
    #region AddSpeed

     override public void AddSpeed(float speed)
        {
            _addSpeed += speed;

    }
     override public void AddSpeed(float speed, float restTime)// add player speed for a short time
    {
            _addSpeed += speed;
            // The timer sets the bonus to zero instead of subtracting, so the first timer to
            // expire clears every stacked boost; for example, +2 for 5 seconds and +3 for 10
            // seconds both end at 5 seconds.
            Invoke("NullSpeed", restTime);
    }

    void NullSpeed()
    {
        _addSpeed = 0f;
    }

    #endregion

    void Eating(int id)
    {
        Debug.LogWarning("Eating "+ id);
        ItemData data = DataService.GetItemData(id);
        // Scores are added without clamping; the next StatsTick pulls them back into range. One
        // unit of the item is then removed.
        eat_Level += data.eatScores;
        health_Level += data.healthScores;
        water_Level += data.waterScores;
        InventoryDB.inventoryDB.RemoveItem(id,1);
    }



    public void AddGold(int val)
    {
        // The new total is the stored value plus val, with PlayerPrefs giving 0 for a missing key.
        // It is saved, broadcast and logged as an analytics event.
        goldValue = PlayerPrefs.GetInt(GOLD_KEY) + val;

        PlayerPrefs.SetInt(GOLD_KEY, goldValue);
        EventManager.Instance.OnFinishAddingGold(goldValue);
        MySingleton.Instance.googleAnalytics.LogEvent("Cloud Gold Total",goldValue.ToString(),"GoldValue",1);
    }

    public void SetDefaultPosition()
    {
        transform.position = spawnPlace;
    }

    public void SetDefaultStats()
    {
        // This resets only the in-memory value; PlayerPrefs keeps the saved total, which the next
        // AddGold reads back.
        goldValue = 0;
        health_Level = maxHealth;
        warm_Level = maxWarmLevel / 2;
        eat_Level  = maxEat;
        water_Level  = maxWater / 2;
        UpdateBars();
    }

    public void HealUp()
    {
        // Health can go above maxHealth until the next tick or GetDamage caps it.
        health_Level += maxHealth / 2;
    }

        #region Damage indication

    void OnTriggerEnter(Collider collider)
    {
        if (!collider.CompareTag(firePlaceTag))
            return;

        GameFire _inFire = collider.GetComponent<GameFire>();
        if (!_inFire)
        {
            _inFire = collider.GetComponentInParent<GameFire>();
        }

        // Once _isFireNear is true, entering another fire keeps it true until an exit recomputes
        // it.
        nearFire.Add(_inFire);

        if (!_isFireNear)
            _isFireNear = _inFire.IsFire();

        _inFire.SetIndicatorActive(true);
    }

    void OnTriggerExit(Collider collider)
    {
        if (!collider.CompareTag(firePlaceTag))
            return;

        GameFire _inFire = collider.GetComponent<GameFire>();

        if (!_inFire)
        {
            _inFire = collider.GetComponentInParent<GameFire>();
        }
        _inFire.SetIndicatorActive(false);

        nearFire.Remove(_inFire);
        // Recomputes from the remaining fires and stops at the first one that is burning.
        _isFireNear = false;
        foreach (GameFire gfire in nearFire)
        {
            if (!_isFireNear)
                _isFireNear = gfire.IsFire();

            if (gfire.IsFire())
                break;
        }
    }

    #endregion

    #region Stats

    public IEnumerator StatsTick()
    {

        while (true)
        {
                // Health is capped only at the top; food and water are clamped to 0..max and then
                // reduced by 1, so they can sit at -1 between ticks and still count as depleted.
                health_Level = health_Level <= maxHealth ? health_Level : maxHealth;

                eat_Level = eat_Level <= maxEat ? eat_Level >= 0 ? eat_Level : 0 : maxEat; 

                water_Level = water_Level <= maxWater ? water_Level >= 0 ? water_Level : 0 : maxWater;

                eat_Level--;
                water_Level--;

                if (_isSwiming)
                {
                    // Swimming and being outdoors in rain each cost 2 warmth per tick, and night
                    // or day adds -1 or +1.
                    warm_Level -= 2;
                }

                if (!MySingleton.Instance.isPlayerInside && RainScript.instance.isRain)
                {
                    warm_Level -= 2;
                }



                warm_Level += (SunController.isNight() ? -1 : 1);


                // A fire adds 5 while warmth is below 75% of the maximum, which is 1350 of 1800;
                // at night by a fire, 1000 becomes 1004.
                if (_isFireNear && warm_Level < maxWarmLevel - (maxWarmLevel * 0.25f))
                {
                    warm_Level += 5;
                }

                // Each depleted need takes 1 health per tick, so up to 3 per tick.
                if (eat_Level <= 0)
                {
                    EventManager.Instance.SetTip(_eatMsgs[0]);
                    GetDamage(1);
                }

                if (water_Level <= 0)
                {
                    EventManager.Instance.SetTip(_waterMsgs[0]);
                    GetDamage(1);
                }

                if (warm_Level <= 0)
                {
                    warm_Level = 0;
                    EventManager.Instance.SetTip(_coldMsgs[0]);
                    GetDamage(1);
                }

            UpdateBars();

            // The heal button shows when health is at or below 20%, which is 120 of 600.
            InterfaceController.Instance.SetActiveHealButton(health_Level <= maxHealth*0.2f);

            if (health_Level <= 0)
            {
                // The loop keeps running, so GameOver is called on every tick while health stays
                // at or below 0.
                SaveController.instance.GameOver(true);
            }

            // Real-time seconds ignore Time.timeScale, so stats keep ticking while the game is
            // paused.
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    #endregion

    #region Damage indication
    public void IndicateDamage()
    {
        // Restarting makes each new hit begin the flash from red again.
        StopCoroutine(damageIndicator);
        damageIndicator = indicateDamage();
        StartCoroutine(damageIndicator);
    }

    public IEnumerator indicateDamage()
    {

        // Fades from red to white over about one second, since f grows by each frame's deltaTime.
        for (float f = 0f; f < 1f; f += Time.deltaTime)
        {
            yield return null;
            InterfaceController.Instance.damageIndicator.color = Color.Lerp(Color.red, Color.white, f);
        }

    }

    public override float GetDamage(int damage)
    {
        // Negative damage heals without a flash, and the result is capped at maxHealth; for
        // example, 300 of 600 returns 0.5.
        if (damage > 0)
        { 
            IndicateDamage();
        }
        
        health_Level -= damage;
        if (health_Level > maxHealth)
        {
            health_Level = maxHealth;
        }
        EventManager.Instance.UpdateInterfaceHealth(health_Level / maxHealth);
        return health_Level / maxHealth;


    }

    #endregion

   private void UpdateBars()
    {
        EventManager.Instance.UpdateInterfaceEat(eat_Level / maxEat);
        EventManager.Instance.UpdateInterfaceHealth(health_Level / maxHealth);
        EventManager.Instance.UpdateInterfaceTemperature(warm_Level/ maxWarmLevel);
        EventManager.Instance.UpdateInterfaceWater(water_Level / maxWater);
    }
}
