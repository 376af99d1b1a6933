/*
 * Measures how deep an entity sits below a root, walking level by level through a map from each
 * entity to its connected entities. It then compares two entities by that depth.
 */
using System.Collections.Generic;
using WiringAlgo_2_0.Entity;
using WiringAlgo_2_0.Utility.Extension;

namespace WiringAlgo_2_0.Utility.EntityLayerGetter
{
    public static class EntityLayerGetter
    {
        public static bool IsHigherThan(this EntityBase thisEntity, EntityBase toCheck, Dictionary<EntityBase, List<EntityBase>> connecter, EntityBase root)
        {
            var thisLayer = thisEntity.GetLayerCount(connecter, root);
            var toCheckLayer = toCheck.GetLayerCount(connecter, root);
            // A smaller depth counts as higher, and ties also count as higher: with root→A→B, both
            // A.IsHigherThan(B) and A.IsHigherThan(A) are true.
            return thisLayer <= toCheckLayer;
        }

        public static int GetLayerCount(this EntityBase entity, Dictionary<EntityBase, List<EntityBase>> connecter, EntityBase root)
        {
            var result = 0;

            if (entity == root)
            {
                return result;
            }

            var parents = new List<EntityBase> { root };
            // Every entity reached must be a key of connecter, since the dictionary indexer throws
            // KeyNotFoundException otherwise.
            var children = new List<EntityBase>(connecter[root].ToArray());
            var hasCheck = new List<EntityBase> { root };

            while (!children.IsEmptyOrNull())
            {
                result += 1;
                if (children.Contains(entity))
                {
                    return result;
                }

                parents = new List<EntityBase>(children.ToArray());
                hasCheck.AppendNoDup(children);

                children = new List<EntityBase>();
                for (int i = 0; i < parents.Count; i++)
                {
                    children.AppendNoDup(connecter[parents[i]]);
                }
                // Dropping already visited entities stops a cycle from looping forever. When no
                // new entity remains, the number of levels walked so far is returned.
                children.RemoveList(hasCheck);
            }

            return result;
        }
    }
}
