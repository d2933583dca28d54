using UnityEngine;
using UnityEngine.UI;

namespace Infrastructure.UI.ColumnButton
{
    /// <summary>
    /// The column of side-panel buttons; its background shows while no panel is open beside it.
    /// </summary>
    public class ColumnButtonSystem : MonoBehaviour
    {
        public Image Background;

        public void ShowBgr()
        {
            Background.enabled = true;
        }

        public void HideBgr()
        {
            Background.enabled = false;
        }
    }
}
