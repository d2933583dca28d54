/*
 * Plays Idle_sit on layer 0 from a random offset bounded by the current state's length.
 */
using UnityEngine;

public class RandomizeAnimOffset : MonoBehaviour
{
    private Animator anim;

    private void Start()
    {
        anim = GetComponent<Animator>();
        float phase = Random.Range(0f, anim.GetCurrentAnimatorStateInfo(0).length);
        anim.Play("Idle_sit", 0, phase);
    }
}
