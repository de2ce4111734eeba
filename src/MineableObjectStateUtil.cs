/*
 * Saves and restores the health of rocks and trees held by two MineableObjectManager instances.
 * Only objects with Health below 100 are stored, together with their index in the manager's GetAll
 * array. Restoring resets both managers and then applies each saved health by index.
 */
using UnityEngine;
using UltimateSurvival;
using System.Collections.Generic;

public class MineableObjectStateUtil
{

    public static MineablesState GetSerializableState(MineableObjectManager rockManager, MineableObjectManager treeManager)
    {
        MineablesState state = new MineablesState();
        state.Rocks = new List<MineableState>();
        state.Trees = new List<MineableState>();


        MineableObject[] rocks = rockManager.GetAll();
        for (int i = 0; i < rocks.Length; i++)
        {
            MineableObject rock = rocks[i];
            // For example, a rock at index 3 with Health 40 is saved as Idx 3, Health 40, while a
            // rock at 100 is left out and comes back through ResetAll.
            if (rock.Health < 100f)
            {
                state.Rocks.Add(new MineableState
                {
                    Idx = i,
                    Health = rock.Health
                });
            }
        }

        var trees = treeManager.GetAll();
        for (int i = 0; i < trees.Length; i++)
        {
            MineableObject tree = trees[i];
            if (tree.Health < 100f)
            {
                state.Trees.Add(new MineableState
                {
                    Idx = i,
                    Health = tree.Health
                });
            }
        }

        return state;
    }

    public static void ApplyState(MineablesState state, MineableObjectManager rockManager, MineableObjectManager treeManager)
    {

        // ResetAll runs before GetAll and SetHealth so that unsaved objects return to their reset
        // state. The indexes assume GetAll returns the objects in the same order as when they were
        // saved.
        rockManager.ResetAll();
        treeManager.ResetAll();

        var rocks = rockManager.GetAll();
        var trees = treeManager.GetAll();

        foreach (var rockState in state.Rocks)
        {
            rocks[rockState.Idx].SetHealth(rockState.Health);
        }

        foreach (var treeState in state.Trees)
        {
            trees[treeState.Idx].SetHealth(treeState.Health);
        }
    }
}
