/*
 * A serializable record pairing soldier race and class bytes with a usage count.
 */
#region NAMESPACE
using System;
#endregion

#region SERIALIZED DATA
[Serializable]

public class PlayerUsageUnit
{
    public byte SoldierRace;
    public byte SoldierClass;
    public UInt32 NumberUsage;
}
#endregion
