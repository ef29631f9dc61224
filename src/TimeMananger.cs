/*
 * Keeps a battle clock that advances only while running and formats it as zero-padded minutes and
 * seconds.
 */
using System.Text;

public class TimeMananger
{
    private StringBuilder _StrBuilder;

    public TimeMananger()
    {
        _StrBuilder = new StringBuilder();
        Running = false;
        BattleTime = 0.0f;
    }
    public bool Running { get; private set; }

    public float BattleTime { get; private set; }

    public void Stop()
    {
        Running = false;
    }

    public void StartRunning()
    {
        Running = true;
    }

    public void Reset(bool isRunning = false)
    {
        Running = isRunning;
        BattleTime = 0.0f;
    }

    public void UpdateTime(float time)
    {
        if (Running)
        {
            BattleTime += time;
        }
    }

    public string GetFullTime()
    {
        // One builder is reused across calls. It is emptied first so text from the previous call
        // is dropped.
        _StrBuilder.Length = 0;
        _StrBuilder.Capacity = 0;
        // The cast applies before dividing and drops the fraction: 125.7 seconds gives 125, which
        // is 2 minutes and 5 seconds, shown as 02:05.
        int currentTimeMinutes = (int)BattleTime / 60;
        int currentTimeSecond = (int)BattleTime % 60;
        // Minutes are not capped, so 100 minutes or more print with three digits.
        if (currentTimeMinutes < 10)
        {
            _StrBuilder.Append("0");
        }
        _StrBuilder.Append(currentTimeMinutes);

        _StrBuilder.Append(":");
        if (currentTimeSecond < 10)
        {
            _StrBuilder.Append("0");
        }
        _StrBuilder.Append(currentTimeSecond);

        return _StrBuilder.ToString();
    }
}
