// Stand-in for the Time of Day plug-in's clock: moves the sky's cycle on with the frames and tells when a day begins.
using System;
using UnityEngine;

[RequireComponent(typeof(TOD_Sky))]
public class TOD_Time : MonoBehaviour
{
    public float DayLengthInMinutes = 30;

    public event Action OnDay;

    TOD_Sky sky;

    void Awake() { sky = GetComponent<TOD_Sky>(); }

    void Update()
    {
        if (DayLengthInMinutes <= 0) return;
        DateTime before = sky.Cycle.DateTime;
        DateTime after = before.AddHours(Time.deltaTime * 24 / (DayLengthInMinutes * 60));
        sky.Cycle.DateTime = after;
        if (after.Date != before.Date && OnDay != null) OnDay();
    }
}
