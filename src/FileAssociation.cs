/*
 * Forwards the path of each file activated through file association to the viewer UI system found
 * at startup.
 */
using ImaginationOverflow.UniversalFileAssociation;
using ImaginationOverflow.UniversalFileAssociation.Data;
using UI;
using UnityEngine;

public class FileAssociation : MonoBehaviour
{
    private WebGLViewerUISystem webGLViewerUISystem;

    private void Awake()
    {
        webGLViewerUISystem = FindObjectOfType<WebGLViewerUISystem>();

        FileAssociationManager.Instance.FileActivated += FileActivatedHandler;
    }

    private void FileActivatedHandler(FileInformation s)
    {
        // Only the path is kept, so the stream is closed first.
        s?.Stream?.Dispose();
        webGLViewerUISystem.FileAssociationPath = s?.Path;
    }
}
