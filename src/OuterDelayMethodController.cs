/*
 * Runs actions after a delay, counting time only from the values passed to UpdateDelayMethod.
 * Initialize must come before AddNewDelayMethod or UpdateDelayMethod, because the list is null
 * until then and is set to null again by DestroyPineGameObject.
 */
using System.Collections.Generic;
using IxriLio.PinePlugIn.StoreManager;
using IxriLio.Data;
using UnityEngine;

public class OuterDelayMethodController : PineGameObject
{
    private List<OuterDelayMethod> _DelayMethodList;

    public void Initialize()
    {
        this._DelayMethodList = new List<OuterDelayMethod>();
    }

    public override void DestroyPineGameObject(float delay = 0)
    {
        // Walks backwards so each RemoveAt leaves the items still to be visited in place.
        for (int i = this._DelayMethodList.Count - 1; i >= 0 ; i--)
        {
            this._DelayMethodList[i].Destroy();
            this._DelayMethodList.RemoveAt(i);
        }
        this._DelayMethodList = null;

        base.DestroyPineGameObject(delay);
    }

    public void UpdateDelayMethod(float updateTime)
    {
        // The index moves only when an item is kept; after a removal, the next item shifts into
        // slot i. An action that fires in this pass is removed on the next call. One added from
        // inside an action joins the end of the list and is ticked in the same pass.
        for (int i = 0; i < this._DelayMethodList.Count;)
        {
            if (!this._DelayMethodList[i].IsCompleted)
            {
                this._DelayMethodList[i].Update(updateTime);
                i++;
            }
            else
            {
                this._DelayMethodList[i].Destroy();
                this._DelayMethodList.RemoveAt(i);
            }
        }
    }

    public void AddNewDelayMethod(System.Action method, float delay)
    {
        var delayMethod = new OuterDelayMethod(method, delay);
        this._DelayMethodList.Add(delayMethod);
    }
}

public class OuterDelayMethod
{
    public System.Action Method;
    public bool IsCompleted;

    public OuterDelayMethod(System.Action method, float delayTime)
    {
        this.Method = method;
        this.DelayTime = delayTime;

        this.IsCompleted = false;
    }

    public float DelayTime { get; private set; }

    public void Update(float updateTime)
    {
        if(!this.IsCompleted)
        {
            // Example: a delay of 1.0 with updates of 0.4 goes 0.6, 0.2, -0.2 and fires on the
            // third update.
            this.DelayTime -= updateTime;

            if (this.DelayTime <= 0.0f)
            {
                // The flag is set before the call, so the action runs only once. If it throws, it
                // is still marked completed and removed on the next update.
                this.IsCompleted = true;
                this.Method();
            }
        }
    }

    public void Destroy()
    {
        // Only the action reference is dropped; the completion flag and remaining time are left
        // unchanged.
        this.Method = null;
    }
}
