using UnityEngine;

namespace Main.Networking.UI
{
    // The character choice before joining: shows one of the character models at a time and steps through them in a ring.
    public class AvatarCreationSelector : MonoBehaviour
    {
        public GameObject[] Characters = new GameObject[0];

        public int CurrentIndex { get; private set; }

        public void ChangeToNextCharacter()
        {
            Show(CurrentIndex + 1);
        }

        public void ChangeToLastCharacter()
        {
            Show(CurrentIndex - 1);
        }

        private void Show(int index)
        {
            if (Characters.Length == 0) return;
            CurrentIndex = (index + Characters.Length) % Characters.Length;
            for (int i = 0; i < Characters.Length; i++)
            {
                if (Characters[i] != null) Characters[i].SetActive(i == CurrentIndex);
            }
        }
    }
}
