/*
 * Shows or hides GameObjects from a bool bound at path. The binding writes IsEnabled, which
 * activates either targets or inverseTargets and deactivates every other listed object. The
 * inverse flag swaps which list counts as on. Start builds the index map and bit state before
 * creating the binding, and OnDestroy removes the binding.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.DataBinding
{
    [Binder]
    [AddComponentMenu("Gravity/DataBinding/Binder/Selector/Bool Selector")]
    public class BoolSelector : MonoBehaviour
    {
        public string path;
        public bool inverse;
        public GameObject[] targets;
        public GameObject[] inverseTargets;

        /// <summary>
        /// Gives each distinct GameObject one bit index, so an object listed twice or in both
        /// arrays is switched only once.
        /// </summary>
        private Dictionary<GameObject, int> targetDictionary;
        private BitArraySlim state;

        private IBinding binding;
        private IDataContext dataContext;
        
        public bool IsEnabled
        {
            set
            {
                // For example, with inverse true and a bound value of true, willEnableTargets is
                // false, so only inverseTargets end up active.
                var willEnableTargets = inverse ? !value : value;
                // Clearing first makes every object not in the chosen list inactive; an object in
                // both lists stays active either way.
                state.SetAll(false);
                if (willEnableTargets)
                {
                    foreach (var go in targets)
                    {
                        state[targetDictionary[go]] = true;
                    }
                }
                else
                {
                    foreach (var go in inverseTargets)
                    {
                        state[targetDictionary[go]] = true;
                    }
                }

                // Each object is set exactly once, from its final bit.
                foreach (var kv in targetDictionary)
                {
                    BindingUtility.SetGameObjectActive(kv.Key, state[kv.Value]);
                }
            }
        }

        private void Start()
        {
            int index = 0;
            targetDictionary = new Dictionary<GameObject, int>();
            foreach (var go in targets)
            {
                // Skipping objects already present keeps the indices dense: two unique targets
                // plus one new inverse target give indices 0, 1 and 2.
                if (!targetDictionary.ContainsKey(go))
                {
                    targetDictionary.Add(go, index++);
                }
            }
            foreach (var go in inverseTargets)
            {
                if (!targetDictionary.ContainsKey(go))
                {
                    targetDictionary.Add(go, index++);
                }
            }
            // Sized to the number of distinct objects, which matches the largest index plus one.
            state = new BitArraySlim(index);

            // Must come after the map and state exist, because setting IsEnabled reads both.
            CreateBinding();
        }

        private void OnDestroy()
        {
            BindingUtility.RemoveBinding(binding, dataContext);
        }

        private void CreateBinding()
        {
            binding = new Binding(path, this, "IsEnabled");
            BindingUtility.AddBinding(binding, transform, out dataContext);
        }

    }
}
