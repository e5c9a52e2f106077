/*
 * Wraps the TOD_Sky day cycle: static isNight and GetDayTime read its hour and date, SetDayTime
 * writes it, and each frame Update sends the sky's sidereal time to EventManager as an angle for
 * the interface. The singleton is found in the scene or created on first access, and Awake points
 * it at the instance that is waking.
 */
using UnityEngine;
using GameEvents;

public class SunController : MonoBehaviour
{
    private enum Stage
    {
        Morning,
        Day,
        Evening,
        Night
    }

    private static SunController instance;

    [SerializeField]
    private Stage stage;
    [SerializeField]
    private float currenDayTime;


    [SerializeField]
    public TOD_Time timeController;

    public Transform sunAxis;
    public Transform moonSprite;
    public Light sun;
    public Light moon;

    public float dayPercents;
    public Color nightColor;

    [SerializeField]
    public static float dayLong = 1800;

    private bool NightCheck = false;

    public static SunController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (SunController)FindObjectOfType(typeof(SunController));
            }

            //если _instance все равно не определен, пробуем создать новый
            if (instance != null)
            {
                return instance;
            }

            var newObject = new GameObject("SunController");
            instance = newObject.AddComponent<SunController>();
            Debug.Log("[Created SunController].");
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public static bool isNight()
    {
        if (TOD_Sky.Instance == null)
        {
            return false;
        }

        // Night runs past 21:00 and before 05:00 with the bounds excluded: 21.5 or 4.9 is night,
        // exactly 21 or 5 is not, and with no sky it is never night.
        return TOD_Sky.Instance.Cycle.Hour > 21f || TOD_Sky.Instance.Cycle.Hour < 5f;
    }

    public void SetDayTime(System.DateTime dt)
    {
        if (TOD_Sky.Instance != null)
        {
            TOD_Sky.Instance.Cycle.DateTime = dt;
        }
    }

    public static System.DateTime GetDayTime()
    {
        // Reads the sky directly, so it needs a TOD_Sky instance to exist.
        return TOD_Sky.Instance.Cycle.DateTime;    
    }

    public void SetTimeScale(float scale)
    {
        // Sets Unity's global time scale, so it speeds up or slows every time-scaled update in the
        // game, and 0 stops physics steps.
        Time.timeScale = scale;
    }

    void Update()
    {
        UpdateInterfaceTime();
    }

    void UpdateInterfaceTime()
    {
        // Sidereal hours to degrees, -15 per hour: 6 h gives -90, 12 h gives -180. Sent every
        // frame while there is a sky.
        if (TOD_Sky.Instance != null)
            EventManager.Instance.UpdateInterfaceTime(-360f * TOD_Sky.Instance.LocalSiderealTime / 24f);
    }

}
