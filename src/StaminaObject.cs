/*
 * Tracks one client's stamina. While running, it regenerates toward a cap at _StaminaPerTotalTime
 * per _TotalTimeUpdate seconds, and SpendStamina deducts an integer cost only when enough stamina
 * is left. UpdateSyncStamina periodically reports the current value through NetworkServer_GC as an
 * UPDATE_STAMINA_PROCESS pipe command. ExportToNetworkData and ImportNetworkData pack and unpack
 * the values, with the rate scaled by 10000.
 */
using System;
using UnityEngine;

public class StaminaObject
{
    public string ClientID { get; private set; }
    public int Level { get; private set; }
    public bool Running { get; private set; }

    private float _CurrentStamina;
    private float _MaxStamina;
    private float _StaminaPerTotalTime;
    private float _TotalTimeUpdate;

    private float _ReportStaminaTime;
    private float _ReportStaminaTimeMax = 1.5f;

    public StaminaObject(string clientID)
    {
        ClientID = clientID;
        Running = false;        
    }

    /// <summary>
    /// Starts stopped; StartRunning must be called before regeneration happens.
    /// </summary>
    public StaminaObject(string clientID, int level, float maxStamina, float staminaPerTotalTime, float totalTimeUpdate)
        : this(clientID)
    {
        Level = level;
        _MaxStamina = maxStamina;
        // Initial stamina is fixed at 5 whatever the maximum, and is not clamped to it here.
        _CurrentStamina = 5;
        _StaminaPerTotalTime = staminaPerTotalTime;
        _TotalTimeUpdate = totalTimeUpdate;
    }

    public float GetCurrentStamina()
    {
        return _CurrentStamina;
    }

    public float GetMaxStamina()
    {
        return _MaxStamina;
    }

    public void UpdateStamina(float updateTime)
    {
        if (Running && _CurrentStamina < _MaxStamina )
        {
            // Regeneration is proportional to elapsed time. With _TotalTimeUpdate 2,
            // _StaminaPerTotalTime 1 and updateTime 0.5, stamina gains 0.25, then is clamped to
            // the maximum.
            _CurrentStamina += updateTime / _TotalTimeUpdate * _StaminaPerTotalTime;
            _CurrentStamina = _CurrentStamina > _MaxStamina ? _MaxStamina : _CurrentStamina;
        }
    }

    /// <summary>
    /// Returns false and leaves stamina unchanged when the cost exceeds the current amount; a cost
    /// equal to it is allowed.
    /// </summary>
    public bool SpendStamina(int cost)
    {
        bool result = false;
        if( cost <= _CurrentStamina )
        {
            _CurrentStamina -= cost;
            result = true;
        }
        return result;
    }

    public StaminaJSONData ExportToNetworkData()
    {
        StaminaJSONData staminaData = new StaminaJSONData();

        // Values are truncated to ints. byte.Parse needs 0–255, so larger stamina values throw
        // OverflowException.
        staminaData.CurrentStamina          = byte.Parse(((int)_CurrentStamina).ToString());
        staminaData.MaxStamina              = byte.Parse(((int)_MaxStamina).ToString());
        // The rate is stored × 10000 in a short, so rates above about 3.2767 overflow.
        // ImportNetworkData divides by 10000 to restore it.
        staminaData.StaminaPerTotalTime     = short.Parse(((int)(_StaminaPerTotalTime * 10000)).ToString());
        staminaData.TotalTimeUpdate         = short.Parse(((int)_TotalTimeUpdate).ToString());

        return staminaData;
    }

    public void ImportNetworkData(StaminaJSONData data)
    {
        _CurrentStamina = data.CurrentStamina;
        _MaxStamina = data.MaxStamina;
        _StaminaPerTotalTime = data.StaminaPerTotalTime / 10000f;
        _TotalTimeUpdate = data.TotalTimeUpdate;
    }

    public void Upgrade(int level, int maxStamina, float staminaPerTotalTime, float totalTimeUpdate)
    {
        Level = level;
        _MaxStamina = maxStamina;
        _StaminaPerTotalTime = staminaPerTotalTime;
        _TotalTimeUpdate = totalTimeUpdate;
    }

    public void StartRunning()
    {
        Running = true;
    }

    public void StopRunning()
    {
        Running = false;
    }

    public void UpdateSyncStamina(float updateTime)
    {
        // The interval is subtracted rather than reset, so leftover time carries over: 1.6 s sends
        // once and leaves 0.1 s.
        _ReportStaminaTime += updateTime;
        if( _ReportStaminaTime >= _ReportStaminaTimeMax )
        {
            DateTime currentTime = DateTime.UtcNow;
            float theTime = currentTime.Day * 24f * 60 * 60 * ((float)currentTime.Millisecond / (float)1000);
            GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.UPDATE_STAMINA_PROCESS, new object[] { ClientID, _CurrentStamina, theTime } );
            _ReportStaminaTime -= _ReportStaminaTimeMax;
        }
    }

    public void RefreshStamina(float stamina, float theTime )
    {
        
        DateTime currentTime = DateTime.UtcNow;
        float calTime = currentTime.Day * 24f * 60 * 60 * ((float)currentTime.Millisecond / (float)1000);
        float ping = 0.3f;
        // The reported stamina is advanced by 0.3 s worth of regeneration, then clamped to the
        // maximum.
        _CurrentStamina = stamina + ping / _TotalTimeUpdate * _StaminaPerTotalTime;
        _CurrentStamina = _CurrentStamina > _MaxStamina ? _MaxStamina : _CurrentStamina;
    }

    public void SetCurrentStamina(float stamina)
    {
        _CurrentStamina = stamina;
    }
}
