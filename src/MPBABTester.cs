/*
 * Reads A/B test values by key from FuseScript's gameConfig, returning null for a missing key.
 */
using UnityEngine;

public class MPBABTester : NUSingleton<MPBABTester>
{
    public string GetValueForKey(string key)
    {
        if (NUSingleton<FuseScript>.Instance.gameConfig.ContainsKey(key))
        {
            return NUSingleton<FuseScript>.Instance.gameConfig[key];
        }

        return null;
    }

    ~MPBABTester()
    {
    }
}
