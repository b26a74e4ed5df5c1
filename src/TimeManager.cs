/*
 * Advances an in-game clock from frame time, splits it into hour, minute and second, and keeps
 * calendar counters that raise UnityEvents on rollover. Update adds to time, then
 * ConvertToRealTime derives the fields and bumps the day, week, month and year counters.
 * ThrowEvents compares each counter with the buffered value from the previous frame and resets
 * lower counters. Bufferize then stores the new values, so each change fires once.
 */
using UnityEngine;
using UnityEngine.Events;

public class TimeManager : MonoBehaviour
{
    [Header("Day Typology")]
    public float minutesInDay;

    [Header("Current Time")] 
    public float time = 0f;
    public int hour = 0;
    public int minute = 0;
    public int seconds = 0;
    

    /// <summary>
    /// conversor is 5/3; its powers turn fractional hours into minutes and seconds.
    /// </summary>
    private float conversor = 5f / 3f;
    private int[] monthDays = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

    public int year = 1;
    private int yearBuffer = 1;
    public int season = 1;
    private int seasonBuffer = 1;
    public int month = 1;
    private int monthBuffer = 1;
    public int week = 1;
    private int weekBuffer = 1;
    public int day = 1;
    private int weekDay = 1;
    private int dayBuffer = 1;

    [Header("Events")]
    public UnityEvent yearPassed;
    public UnityEvent seasonPassed;
    public UnityEvent monthPassed;
    public UnityEvent weekPassed;
    public UnityEvent dayPassed;

    // Update is called once per frame
    void Update()
    {
        // Each real second adds 0.4/minutesInDay hours, so a 24-hour day lasts minutesInDay real
        // minutes. For example, minutesInDay 24 adds about 0.0167 per second and takes 1440
        // seconds.
        time += (Time.deltaTime) * conversor * conversor * (60 * 24 / minutesInDay) / 10000;
        ConvertToRealTime();
    }

    void ConvertToRealTime()
    {
        hour = (int)Mathf.Floor(time);
        // The fraction divided by 5/3 and multiplied by 100 equals the fraction times 60. Example:
        // time 6.5 gives hour 6, minute 30 and seconds 0.
        minute = (int)Mathf.Floor(((time - hour) / conversor) * 100);
        seconds = (int)Mathf.Floor(((time - hour - (minute * conversor / 100)) / (conversor * conversor)) * 10000);
        
        // Integer division yields 1 only once hour reaches 24. NewDay then resets time, so the day
        // advances once.
        day += (int)Mathf.Floor(hour / 24);
        // weekDay/8 becomes 1 only after seven NewDay increments have taken weekDay to 8.
        week += (int)Mathf.Floor(weekDay / 8);
        // The month advances when day exceeds that month's length. Example: day 32 in month 1
        // gives 32/32 = 1.
        month += (int)Mathf.Floor((day / (monthDays[month - 1] + 1)));
        // Integer division maps months 1–3 to season 1, 4–6 to 2, 7–9 to 3 and 10–12 to 4.
        season = (int)Mathf.Floor((month - 1) / 3) + 1;
        year += (int)Mathf.Floor(month / 13);

        // ThrowEvents must run before Bufferize; in the other order every comparison matches and
        // no event fires.
        ThrowEvents();
        Bufferize();
    }

    void Bufferize()
    {
        yearBuffer = year;
        seasonBuffer = season;
        monthBuffer = month;
        weekBuffer = week;
        dayBuffer = day;
    }

    void ThrowEvents()
    {
        if (day != dayBuffer)
        {
            dayPassed.Invoke();
            // NewDay zeroes time, so hour drops back below 24 on the next frame.
            NewDay();
        }
            
        if (week != weekBuffer)
        {
            weekPassed.Invoke();
            weekDay = 1;
        }
            
        if (month != monthBuffer)
        {
            monthPassed.Invoke();
            day = 1;
        }
            
        if (season != seasonBuffer)
        {
            seasonPassed.Invoke();
        }
            
        if (year != yearBuffer)
        {
            yearPassed.Invoke();
            // NewYear resets day, month and season to 1 but leaves the year count.
            NewYear();
        }
        
    }

    void NewDay()
    {
        time = 0;
        hour = 0;
        minute = 0;
        seconds = 0;
        weekDay++;
    }

    void NewYear()
    {
        day = 1;
        month = 1;
        season = 1;
    }
}
