using TMPro;
using UnityEngine;

namespace UI
{
    // A text label on the plan: an input field on the labels' world-space canvas, turned to the plan camera;
    // its frame shows while it is selected.
    public class Label : MonoBehaviour
    {
        [SerializeField] private GameObject selectionFrame;

        public Camera cam { get; set; }

        public string Text => GetComponentInChildren<TMP_InputField>().text;

        public void Select()
        {
            selectionFrame.SetActive(true);
        }

        public void Deselect()
        {
            selectionFrame.SetActive(false);
            GetComponentInChildren<TMP_InputField>().DeactivateInputField();
        }

        private void LateUpdate()
        {
            if (cam)
            {
                transform.rotation = cam.transform.rotation;
            }
        }
    }
}
