/*
 * Hands out consecutive integer ids starting at zero.
 */
using UnityEngine;

public class AutoIncrementIdProvider
{
    int currentId = -1;

    public int NewId()
    {
        return ++currentId;
    }
}
