// Stand-in for the UnbiasedTime plug-in (cheat-proof clock): Now() is the machine's clock.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    static UnbiasedTime instance;

    public static UnbiasedTime Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("UnbiasedTimeManager").AddComponent<UnbiasedTime>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public DateTime Now() => DateTime.Now;
}
