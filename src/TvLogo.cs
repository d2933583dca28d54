/*
 * Shows the logo until the stream's media player reports opened media, then hides it and removes
 * this component.
 */
using Model.Behaviour;
using UnityEngine;

public class TvLogo : MonoBehaviour
{
    public StreamViewer StreamViewer;
    public GameObject Logo;
    private void Update() {
        if(StreamViewer.MediaPlayer.MediaOpened){
            Logo.SetActive(false);
            Destroy(this);
        }
            
    }
}
