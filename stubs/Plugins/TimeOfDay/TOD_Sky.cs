// Stand-in for the Time of Day plug-in's sky: holds the date and hour of the day cycle; renders nothing.
using System;
using UnityEngine;

[Serializable]
public class TOD_CycleParameters
{
    public float Hour = 12;
    public int Day = 1, Month = 1, Year = 2000;

    // Built from, and split back into, the fields above, so both views stay the same.
    public DateTime DateTime
    {
        get
        {
            var t = new DateTime(0, DateTimeKind.Utc);
            if (Year > 0) t = t.AddYears(Year - 1);
            if (Month > 0) t = t.AddMonths(Month - 1);
            if (Day > 0) t = t.AddDays(Day - 1);
            if (Hour > 0) t = t.AddHours(Hour);
            return t;
        }
        set
        {
            Year = value.Year;
            Month = value.Month;
            Day = value.Day;
            Hour = (float)value.TimeOfDay.TotalHours;
        }
    }
}

public class TOD_Sky : MonoBehaviour
{
    public static TOD_Sky Instance { get; private set; }

    public TOD_CycleParameters Cycle = new TOD_CycleParameters();

    // Sidereal time in hours (0..24) at longitude 0, from the cycle's date and hour taken as UTC.
    public float LocalSiderealTime
    {
        get
        {
            double days = (Cycle.DateTime - new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc)).TotalDays;
            double hours = (18.697374558 + 24.06570982441908 * days) % 24;
            return (float)(hours < 0 ? hours + 24 : hours);
        }
    }

    void OnEnable() { Instance = this; }

    void OnDisable() { if (Instance == this) Instance = null; }
}
