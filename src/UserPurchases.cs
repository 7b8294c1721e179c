/*
 * Serializable record of purchase flags, starting with three available slots.
 */
using System;

[Serializable]
public class UserPurchases
{
    public int availableSlots = 3;
    public bool unlocked6Slots;
    public bool unlocked10Slots;
    public bool removedAds;
}
