// Stand-in for Code Stage Anti-Cheat's TimeCheatingDetector: compares the device clock with a time source,
// the file named by COSMOBOT_TIME_SOURCE (an ISO-8601 UTC time) or, when unset, this machine's clock.
using System;
using System.Globalization;
using System.IO;

namespace CodeStage.AntiCheat.Detectors
{
    public class TimeCheatingDetector
    {
        private const double MaxGapSeconds = 60;
        private static TimeCheatingDetector s_instance;

        public static TimeCheatingDetector Instance
        {
            get { return s_instance ?? (s_instance = new TimeCheatingDetector()); }
        }

        public bool IsCheckingForCheat { get; private set; }

        public void ForceCheck(Action<bool> onCheckFinished, Action onError)
        {
            // The check runs and reports before ForceCheck returns, so callers never see
            // IsCheckingForCheat true; Anti-Cheat's detector asks an online time server and
            // reports later.
            IsCheckingForCheat = true;
            DateTime sourceTime;
            bool read = TryReadSource(out sourceTime);
            IsCheckingForCheat = false;
            if (read)
            {
                onCheckFinished(Math.Abs((DateTime.UtcNow - sourceTime).TotalSeconds) > MaxGapSeconds);
            }
            else
            {
                onError();
            }
        }

        private static bool TryReadSource(out DateTime time)
        {
            string path = Environment.GetEnvironmentVariable("COSMOBOT_TIME_SOURCE");
            if (string.IsNullOrEmpty(path))
            {
                time = DateTime.UtcNow;
                return true;
            }
            try
            {
                return DateTime.TryParse(File.ReadAllText(path).Trim(), CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time);
            }
            catch (Exception)
            {
                time = default(DateTime);
                return false;
            }
        }
    }
}
