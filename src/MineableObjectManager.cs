/*
 * Finds every MineableObject under this object, including inactive ones, and resets each of them.
 */
using UnityEngine;
using UltimateSurvival;

public class MineableObjectManager : MonoBehaviour
{
    public void ResetAll()
    {
        foreach (MineableObject mine in GetAll())
        {
            mine.ResetObject();
        }
    }

    public MineableObject[] GetAll()
    {
        return GetComponentsInChildren<MineableObject>(true);
    }
}
