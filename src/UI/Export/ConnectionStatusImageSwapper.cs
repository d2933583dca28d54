/*
 * Shows exactly one of three status icons to match the BP connection status pushed by the optional
 * BP interface. Injection subscribes UpdateStatusIcon to the interface's status stream for the
 * component's lifetime. Without an interface, no icon state is ever set here.
 */
using Welnotia;
using JetBrains.Annotations;
using Plugins.Spaghetti.GalreVik.BpConnect;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI.Export
{
    public class ConnectionStatusImageSwapper : MonoBehaviour
    {
        public Image UnknownIcon;
        public Image SuccessIcon;
        public Image ErrorIcon;

        [Inject, UsedImplicitly]
        private void Inject([InjectOptional] BpInterface bpInterface)
        {
            // AddTo(this) disposes the subscription when this GameObject is destroyed, so no
            // update reaches destroyed images.
            if (bpInterface != null)
                bpInterface.BPConnectionStatus.Subscribe(UpdateStatusIcon).AddTo(this);
            else
                Debug.Log("Do not subscribe because bpInterface is not available");
        }

        private void UpdateStatusIcon(BpConnectionStatus status)
        {
            // Hiding all three icons first means at most one stays visible after the switch.
            UnknownIcon.gameObject.SetActive(false);
            SuccessIcon.gameObject.SetActive(false);
            ErrorIcon.gameObject.SetActive(false);
 
            // Every error status shows the error icon, Fine shows the success icon, and NotChecked
            // or Checking shows the unknown icon.
            switch (status.Value)
            {
                case BpConnectionStatus.ConnectionStatus.ErrorOffMode:
                case BpConnectionStatus.ConnectionStatus.ErrorConnectingToServer:
                case BpConnectionStatus.ConnectionStatus.ErrorExportDateNotAvailable:
                case BpConnectionStatus.ConnectionStatus.ErrorSendingEvents:
                case BpConnectionStatus.ConnectionStatus.ErrorCheckingUser:
                case BpConnectionStatus.ConnectionStatus.ErrorDatesNotEqual:
                case BpConnectionStatus.ConnectionStatus.ErrorNoRela:
                    ErrorIcon.gameObject.SetActive(true);
                    SuccessIcon.gameObject.SetActive(false);
                    UnknownIcon.gameObject.SetActive(false);
                    break;
                case BpConnectionStatus.ConnectionStatus.Fine:
                    ErrorIcon.gameObject.SetActive(false);
                    SuccessIcon.gameObject.SetActive(true);
                    UnknownIcon.gameObject.SetActive(false);
                    break;
                case BpConnectionStatus.ConnectionStatus.NotChecked:
                case BpConnectionStatus.ConnectionStatus.Checking:
                    ErrorIcon.gameObject.SetActive(false);
                    SuccessIcon.gameObject.SetActive(false);
                    UnknownIcon.gameObject.SetActive(true);
                    break;
                // An unrecognised status is logged and shown as an error.
                default:
                    Debug.LogError("Unknown ConnectionStatus");
                    ErrorIcon.gameObject.SetActive(true);
                    break;
            }
        }
    }
}
