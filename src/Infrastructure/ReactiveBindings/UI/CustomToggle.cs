using UnityEngine.UI;

namespace Infrastructure.ReactiveBindings.UI
{
    /// <summary>
    /// A toggle that opens and closes a tab; Close() closes it.
    /// </summary>
    public class CustomToggle : Toggle
    {
        public void Close() => isOn = false;
    }
}
