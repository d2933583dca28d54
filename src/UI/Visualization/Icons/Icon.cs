/*
 * Icon component with a nested Zenject pool for reusing instances.
 */
using Zenject;
using UnityEngine;

namespace UI.Visualization.Icons
{
    public class Icon : MonoBehaviour
    {
        public class Pool : MonoMemoryPool<Icon>
        {
        }
    }
}
