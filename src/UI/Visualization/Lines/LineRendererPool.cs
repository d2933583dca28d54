/*
 * Zenject memory pool of LineRenderer components, adding no behavior.
 */
using Zenject;
using UnityEngine;

namespace UI.Visualization.Lines
{
    public class LineRendererPool : MonoMemoryPool<LineRenderer>
    {
    }
}
