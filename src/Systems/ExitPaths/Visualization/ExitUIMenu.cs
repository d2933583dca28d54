/*
 * Holds the sink and emergency exit button currently selected and writes a person count, given as
 * text, into that sink's maximum.
 */
using Systems.ExitPaths.Behaviours;
using UnityEngine;
using TMPro;
using JetBrains.Annotations;

namespace Systems.ExitPaths.Visualization
{
    public class ExitUIMenu : MonoBehaviour
    {
        private Sink currSink;
        private EmergencyExitButton currTarget;
        [SerializeField, UsedImplicitly] private TMP_Text countText;
        [SerializeField] private TMP_InputField inputField;
        public TMP_InputField InputField => inputField;

        /// <summary>
        /// Only changes the displayed text; the sink keeps its value.
        /// </summary>
        public void SetPeopleCount(int count)
        {
            inputField.text = count.ToString();
        }

        public void SetCurrentSink(Sink sink)
        {
            currSink = sink;
        }

        public void SetTargetButton(EmergencyExitButton button)
        {
            currTarget = button;
        }

        /// <summary>
        /// Text that is not a number, or having no selected sink, leaves everything unchanged: "12"
        /// sets the maximum to 12, while "12a" does nothing.
        /// </summary>
        public void UpdateExitCount(string count)
        {
            if (!int.TryParse(count, out int result))
            {
                return;
            }
            if (CurrentSink() == null)
            {
                return;
            }

            CurrentSink().SetPersonCountMax(result);
        }

        public Sink CurrentSink()
        {
            return currSink;
        }
        public EmergencyExitButton CurrentTargetButton()
        {
            return currTarget;
        }
    }
}
