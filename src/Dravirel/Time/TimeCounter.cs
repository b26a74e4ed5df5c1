/*
 * Runs the game clock for the day cycle. The server advances TimeInFloat, a fractional hour count
 * that Mirror syncs along with timerIsReady. Every instance rebuilds currentHour from TimeInFloat
 * each frame. On each minute change it raises onTimeChanged and re-checks the period, and when a
 * frame crosses 05:00 or 18:00 it sends OnDayStart or OnNightStart. StartTicker or
 * ClientStartTicker must seed the previous time before ticking.
 */
using com.ootii.Messages;
using Mirror;
using Dravirel.DayCycle;
using UnityEngine;
using UnityEngine.Events;
using static Dravirel.Time.TimeListener;

namespace Dravirel.Time
{
    public class TimeCounter : NetworkBehaviour
    {
        public static TimeCounter Instance;

        public TimeData startHour;
        public TimeData currentHour;

        [SyncVar]
        public float TimeInFloat; // A hora do dia. Ex: 1.37 é 01:22.
        public float NetworkTimeInFloat { get => TimeInFloat; set => TimeInFloat = value; } // Mirror weaver property (no hook)

        /// <summary>
        /// Read live from TimeInFloat, while the isDay field follows currentHour.Hours through
        /// VerifyState; both use hours from 5 up to, but not including, 18.
        /// </summary>
        public bool IsDay => TimeInFloat >= 5f && TimeInFloat < 18f;

        public bool IsNight => !IsDay;

        [SyncVar]
        public bool timerIsReady;

        public float minutesInADay;
        public int day = 1;


        private int minuteBuffer;
        private float baseConversor = 100f / 60f;

        public bool started;

        [Header("Events")]
        public TimeEvent onTimeChanged;
        public UnityEvent onPeriodChanged;
        public TimeEvent onClockTurned;

        [Header("State")]
        public bool isDay = false;
        private bool periodBuffer = false;

        private float lastTime;

        private void Awake()
        {
            Instance = Singletons.AccessUtility.timeCounter = this;
        }

        private void Start()
        {
            SetStartHour();
        }

        public void StartTicker()
        {
            VerifyState();
            started = true;
            timerIsReady = true;
            // Seeding lastTime with the current time keeps the first ticking frame from reporting
            // a false day or night start.
            lastTime = TimeInFloat;
        }

        public void ClientStartTicker()
        {
            lastTime = TimeInFloat;
        }

        public void StopTicker()
        {
            started = false;
            timerIsReady = false;
        }

        public void SetDayDuration(float minutesInADay)
        {
            this.minutesInADay = minutesInADay;
        }

        void SetStartHour()
        {
            TimeInFloat = startHour.Hours;
            TimeInFloat += (startHour.Minutes / 60f);
            TimeInFloat += (startHour.Seconds / 3600f);
        }

        /// <summary>
        /// Verifica se é de dia ou de noite.
        /// </summary>
        public void VerifyState()
        {
            if (currentHour.Hours >= 5f && currentHour.Hours < 18f)
            {
                isDay = true;
            }
            else
            {
                isDay = false;
            }

            CheckPeriod();
        }

        void Update()
        {
            if (timerIsReady)
            {
                ConvertToRealTime();

                // lastTime é a hora da iteração anterior
                // TimeInFloat é a hora da iteração atual

                var wasDayLastIteration = ((lastTime >= 5f) && 
                    (lastTime < 18f));

                // The midnight wrap goes from night to night, so it sends neither message.
                if (wasDayLastIteration && IsNight)
                {
                     // Mudou para noite
                     MessageDispatcher.SendMessage("OnNightStart");
                }
                
                if (!wasDayLastIteration && IsDay)
                {
                    // Mudou para dia
                    MessageDispatcher.SendMessage("OnDayStart");
                }
                
                lastTime = TimeInFloat;
            }
        }

        void ConvertToRealTime()
        {
            if (isServer)
            {
                // Adds deltaTime/3600 hours scaled by 1440/minutesInADay, so a full 24-hour day
                // takes minutesInADay real minutes. With minutesInADay at 24, each real second
                // adds 60/3600 hours, which is one game minute. minutesInADay must be positive.
                TimeInFloat += (UnityEngine.Time.deltaTime * baseConversor * baseConversor * (1440f / minutesInADay) / 10000f);

                if (TimeInFloat >= 24f)
                {
                    // Subtracting keeps the overshoot past midnight. onClockTurned still receives
                    // currentHour as computed on the previous frame, such as 23:59.
                    TimeInFloat = TimeInFloat - 24;
                    onClockTurned.Invoke(currentHour);
                    day++;
                }
            }

            currentHour.Hours = (int)Mathf.Floor(TimeInFloat);
            // This is the fractional hour times 60: for 1.37 it gives 0.37 * 60 = 22.2, floored to
            // 22.
            currentHour.Minutes = (int)Mathf.Floor((TimeInFloat - currentHour.Hours) / baseConversor * 100f);
            // This works out to (fraction - Minutes/60) * 3600: for 1.37 it gives (0.37 - 22/60) *
            // 3600 = 12, so 01:22:12. Float rounding can shift the last second.
            currentHour.Seconds = (int)Mathf.Floor((TimeInFloat - currentHour.Hours - ((currentHour.Minutes * baseConversor) / 100f)) / (baseConversor * baseConversor) * 10000f);

            // minuteBuffer starts at 0, so this fires once per game minute, the first time on a
            // frame whose minute is not 0.
            if (currentHour.Minutes != minuteBuffer)
            {
                onTimeChanged.Invoke(currentHour);
                
                if (currentHour.Hours == 5 && currentHour.Minutes == 0)
                {
                    MessageDispatcher.SendMessage("DayFlip");
                }

                VerifyState();
            }
            minuteBuffer = currentHour.Minutes;
        }

        public void CheckPeriod()
        {
            if (periodBuffer != isDay)
                onPeriodChanged.Invoke();
            periodBuffer = isDay;
        }

        /// <summary>
        /// Esta função foi criada provisóriamente para o quest 6(SMQuest),
        /// <para>
        /// tem como objetivo obsoleto retornar enum <see cref="DayPhase"/> com base na hora
        /// do relógio..
        /// </para>
        /// </summary>
        public DayPhase DayPhaseIs()
        {
            // Hours 6 to 14 give Morning and 15 to 17 give Afternoon. All other hours give Night,
            // hour 5 included.
            if (currentHour.Hours >= 6 && currentHour.Hours < 15)
            {
                return DayPhase.Morning;
            }
            else if (currentHour.Hours >= 15 && currentHour.Hours < 18)
            {
                return DayPhase.Afternoon;
            }
            else
            {
                return DayPhase.Night;
            }
        }
    }
}
