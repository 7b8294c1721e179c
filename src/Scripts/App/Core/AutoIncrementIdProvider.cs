using UnityEngine;

public class AutoIncrementIdProvider
{
    int currentId = -1;

    public int NewId()
    {
        int id = currentId + 1;
        currentId = id;
        return id;
    }
}
