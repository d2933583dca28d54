/*
 * Cycles keyboard focus through an ordered array of input fields: Tab goes to the next field and
 * Shift+Tab to the previous one, wrapping at both ends. Update checks the keys each frame, and
 * FocusedInputField both finds the selected field and stores its position in
 * currentInputFieldIndex, which Update then steps. Nothing happens unless a listed field already
 * has focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UI.EventSystems
{
    public class InputFieldTabber : MonoBehaviour
    {
        [FormerlySerializedAs("IFs")]
        public InputField[] InputFields; // Assign the InputFeild of your input fields
        int currentInputFieldIndex;


        void Update()
        {
            // Shift+Tab is detected whichever of the two keys goes down this frame while the other
            // is held.
            if (Input.GetKeyDown(KeyCode.Tab) && Input.GetKey(KeyCode.LeftShift)
                || Input.GetKey(KeyCode.Tab) && Input.GetKeyDown(KeyCode.LeftShift)
)

            {
                if (FocusedInputField() != null)

                {
                    // From index 0 the index becomes Length, so the last field is selected; with 3
                    // fields it selects index 2.
                    if (currentInputFieldIndex <= 0)

                        currentInputFieldIndex = InputFields.Length;

                    EventSystem.current.SetSelectedGameObject(InputFields[currentInputFieldIndex - 1].gameObject);

                    currentInputFieldIndex--;

                }
            }

            else if (Input.GetKeyDown(KeyCode.Tab) && FocusedInputField() != null)

            {
                // At the last field the index becomes -1, so field 0 is selected next.
                if (currentInputFieldIndex + 1 >= InputFields.Length)

                    currentInputFieldIndex = -1;

                EventSystem.current.SetSelectedGameObject(InputFields[currentInputFieldIndex + 1].gameObject);

                currentInputFieldIndex++;

            }
        }

        InputField FocusedInputField()

        {
            int index = 0;

            foreach (var inputField in InputFields)

            {
                if (EventSystem.current.currentSelectedGameObject == inputField.gameObject)

                {
                    // Update relies on this side effect to know where to step from.
                    currentInputFieldIndex = index;

                    return inputField;

                }
                index++;
            }
            return null;
        }
    }
}
