/*
 * A serializable, reorderable list of level-set references, used by LevelSetSelector as the
 * ordered sequence of sets.
 */
using System;
using Assets.Scripts.Utilities;

namespace Assets.Scripts.Sets
{
    [Serializable]

    public class ReorderableLevelSet : ReorderableList<LevelSetResource>
    {
    }
}
