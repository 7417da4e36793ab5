// Stand-in for M8's object pools (M8.PoolController, M8.Pool): a pool, made by name, keeps types of
// objects, each a template with its idle copies. Spawn hands out an idle copy (or a new copy of the
// template) under the given parent and activates it; ReleaseAuto deactivates it and puts it back
// with its pool, or destroys it when the type already keeps maxCapacity idle copies. Idle copies wait
// under an inactive object named after the pool. PlayerLoop.Reset forgets every pool.
using System.Collections.Generic;
using UnityEngine;

namespace M8
{
    public class Pool
    {
        internal sealed class Entry
        {
            internal Pool Pool;
            internal Transform Template;
            internal int MaxCapacity;
            internal readonly Stack<Transform> Idle = new Stack<Transform>();
        }

        internal readonly GameObject m_Holder;
        internal readonly Dictionary<string, Entry> m_Types = new Dictionary<string, Entry>();

        internal Pool(string name)
        {
            m_Holder = new GameObject(name);
            m_Holder.SetActive(false);
        }

        // Adds a type named after the template, with startCapacity idle copies made at once. Adding
        // a type that is already there only takes the new template. defaultParent (the callers give
        // none) is not used: idle copies wait under the pool's own object.
        public void AddType(Transform template, int startCapacity, int maxCapacity, Transform defaultParent = null)
        {
            Entry type;
            if (m_Types.TryGetValue(template.name, out type))
            {
                type.Template = template;
                type.MaxCapacity = maxCapacity;
                return;
            }
            type = new Entry { Pool = this, Template = template, MaxCapacity = maxCapacity };
            m_Types[template.name] = type;
            for (int i = 0; i < startCapacity; i++)
            {
                type.Idle.Push(MakeCopy(type));
            }
        }

        internal Transform MakeCopy(Entry type)
        {
            var copy = Object.Instantiate(type.Template.gameObject, m_Holder.transform, false);
            copy.name = type.Template.name;
            copy.SetActive(false);
            return copy.transform;
        }
    }

    public static class PoolController
    {
        private static readonly Dictionary<string, Pool> s_Pools = new Dictionary<string, Pool>();
        private static readonly Dictionary<Transform, Pool.Entry> s_Spawned = new Dictionary<Transform, Pool.Entry>(ReferenceEqualityComparer.Instance);

        static PoolController()
        {
            PlayerLoop.Cleared += Clear;
        }

        // The pool of that name, made when there is none yet.
        public static Pool CreatePool(string group)
        {
            Pool pool;
            if (!s_Pools.TryGetValue(group, out pool) || pool.m_Holder == null)
            {
                pool = new Pool(group);
                s_Pools[group] = pool;
            }
            return pool;
        }

        public static Transform Spawn(string group, string typeName, string name, Transform parent)
        {
            Pool pool;
            Pool.Entry type;
            if (!s_Pools.TryGetValue(group, out pool) || !pool.m_Types.TryGetValue(typeName, out type))
            {
                Debug.LogError("PoolController: no type " + typeName + " in pool " + group);
                return null;
            }
            Transform t = null;
            while (t == null && type.Idle.Count > 0)
            {
                t = type.Idle.Pop();
            }
            if (t == null)
            {
                t = pool.MakeCopy(type);
            }
            if (name != null)
            {
                t.name = name;
            }
            t.SetParent(parent, false);
            s_Spawned[t] = type;
            t.gameObject.SetActive(true);
            return t;
        }

        // Gives a spawned object back to its pool.
        public static void ReleaseAuto(Transform entity)
        {
            Pool.Entry type;
            if (entity == null || !s_Spawned.TryGetValue(entity, out type))
            {
                return;
            }
            s_Spawned.Remove(entity);
            entity.gameObject.SetActive(false);
            if (type.Idle.Count >= type.MaxCapacity || type.Pool.m_Holder == null)
            {
                Object.Destroy(entity.gameObject);
                return;
            }
            entity.SetParent(type.Pool.m_Holder.transform, false);
            type.Idle.Push(entity);
        }

        private static void Clear()
        {
            s_Pools.Clear();
            s_Spawned.Clear();
        }
    }
}
