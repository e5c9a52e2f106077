// Stand-in for the Time of Day plug-in's clock: moves the sky's cycle on with the frames and tells when a day begins.
using System;
using UnityEngine;

[RequireComponent(typeof(TOD_Sky))]
public class TOD_Time : MonoBehaviour
{
    public float DayLengthInMinutes = 30;

    public event Action OnDay;

    TOD_Sky sky;
    DateTime day;

    void Awake() { sky = GetComponent<TOD_Sky>(); day = sky.Cycle.DateTime.Date; }

    // A new day is told whether the clock ran past midnight or the date was set.
    void Update()
    {
        if (DayLengthInMinutes > 0) sky.Cycle.DateTime = sky.Cycle.DateTime.AddHours(Time.deltaTime * 24 / (DayLengthInMinutes * 60));
        if (sky.Cycle.DateTime.Date == day) return;
        day = sky.Cycle.DateTime.Date;
        if (OnDay != null) OnDay();
    }
}
