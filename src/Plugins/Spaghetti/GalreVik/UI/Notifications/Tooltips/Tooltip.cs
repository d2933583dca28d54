using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Tooltips
{
    /// <summary>
    /// A short text that follows the cursor, e.g. the length of a measurement line.
    /// There is one tooltip (bound by the NotificationSystemInstaller); the factory moves it under the asking UI.
    /// </summary>
    public class Tooltip : MonoBehaviour
    {
        public Text Text;

        public class Factory : PlaceholderFactory<Transform, Tooltip>
        {
        }

        public class ConcreteFactory : IFactory<Transform, Tooltip>
        {
            private readonly Tooltip tooltip;

            [Inject]
            public ConcreteFactory(Tooltip tooltip)
            {
                this.tooltip = tooltip;
            }

            public Tooltip Create(Transform parent)
            {
                tooltip.transform.SetParent(parent, false);
                return tooltip;
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetPosition(Vector2 position)
        {
            transform.position = position;
        }

        public void SetText(string msg)
        {
            Text.text = msg;
        }
    }
}
