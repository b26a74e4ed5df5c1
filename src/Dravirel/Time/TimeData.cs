/*
 * Holds an hour, minute and second triple that the clock, listeners and sync code pass around,
 * with "HH:MM" and "HH,MM" text forms.
 */
using Mirror;
using UnityEngine.Events;
using Sirenix.Serialization;
using QFSW.QC;

namespace Dravirel.Time
{
    [System.Serializable]
    public class TimeData
    {
        public int Hours;
        public int Minutes;
        public int Seconds;

        public override string ToString()
        {
            return $"{Hours.ToString().PadLeft(2, '0')}:{Minutes.ToString().PadLeft(2, '0')}";
        }

        /// <summary>
        /// Retorna a hora em float.
        /// </summary>
        public float GetFloat()
        {
            // Packs minutes as hundredths and seconds as thousandths, not as fractions of an hour:
            // 13:45:30 gives 13 + 0.45 + 0.03 = 13.48.
            return Hours + (((float)Minutes) / 100) + (((float)Seconds) / 1000);
        }

        public string ToStringFloatFormat()
        {
            return $"{Hours.ToString().PadLeft(2, '0')},{Minutes.ToString().PadLeft(2, '0')}";
        }
    }
    [System.Serializable]
    public class TimeEvent : UnityEvent<TimeData>
    {
    }    
}
