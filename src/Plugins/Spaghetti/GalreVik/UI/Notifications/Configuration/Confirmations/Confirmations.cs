/*
 * Catalogue of ready-made ConfirmationDialogInfo values, grouped by area in nested static classes;
 * every entry sets Modal. Messages that include a path are built by a method on each call. Fixed
 * messages are static readonly fields, created once when their class is first used. Only the
 * preset deletion entry carries a ConfirmationAction.
 */
using System;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Confirmations
{
    public static class Confirmations
    {
        public static class Box
        {
            /// <summary>
            /// The path is appended straight after the colon with no space, e.g. "a/b.box" gives
            /// "Box Datei nicht gefunden:a/b.box". A null path yields the bare prefix, since string
            /// concatenation treats null as empty.
            /// </summary>
            public static ConfirmationDialogInfo ErrorFileNotFound(string path) => new() { Message = "Box Datei nicht gefunden:" + path, Modal = true};
            public static ConfirmationDialogInfo ErrorFileCorrupt(string path) => new () { Message = "Box Datei beschädigt:" + path, Modal = true };

            public static ConfirmationDialogInfo ErrorFailedToLoadTextures(string path) =>
                new ConfirmationDialogInfo() { Message = "Texturen konnten nicht geladen werden:" + path, Modal = true };

            public static readonly ConfirmationDialogInfo ErrorLoadBoxNoProject = new()
                { Message = "Box kann nicht ohne aktives Projekt geladen werden", Modal = true};
        }

        public static class BpConnect
        {
            public static readonly ConfirmationDialogInfo ErrorRegisteredArticlesOutOfDate = new()
                { Message = "Nicht alle AlvaVo Artikel in Welnotia gefunden. Bitte importieren sie die aktuelle Artikelliste.", Modal = true};
        }

        public static class IO
        {
            public static ConfirmationDialogInfo FileNotFound(string path) => new() { Message = "Datei nicht gefunden:" + path, Modal = true};
            public static ConfirmationDialogInfo ErrorReadFile(string path) => new () { Message = "Datei konnte nicht gelesen werden:" + path, Modal = true };
            public static ConfirmationDialogInfo ErrorWriteFile(string path) => new() {Message = "Datei konnte nicht geschrieben werden:" + path, Modal = true};
        }

        public static class Preset
        {
            /// <summary>
            /// The caller's action is stored in ConfirmationAction; no other entry here sets it, so
            /// they leave it at its default.
            /// </summary>
            public static ConfirmationDialogInfo ConfirmDeletionPreset(Action confirmationAction) => new() {Message = "Vorlage wirklich löschen?", ConfirmationAction=confirmationAction, Modal = true};
            public static readonly ConfirmationDialogInfo ErrorPresetNameEmpty = new()
                { Message = "Vorlagenname darf nicht leer sein.", Modal = true};
        }

        public static class Project
        {
            public static readonly ConfirmationDialogInfo ErrorCreateNameExists = new()
                { Message = "Kein neues Projekt angelegt\n. Projekt mit diesem Namen existiert bereits.", Modal = true};
            public static readonly ConfirmationDialogInfo ErrorCreateFailedCreateFolder= new()
                { Message = "Projektordner konnte nicht angelegt werden.\n.Projekterstellung abgebrochen.", Modal = true};
            /// <summary>
            /// Only the message is built here; this class does not recreate the project folder that
            /// the text reports.
            /// </summary>
            public static readonly ConfirmationDialogInfo ErrorDefaultProjectCorrupt= new()
                { Message = "Das Default Projekt ist korrupt.\nProjektordner wurde neu erstellt.", Modal = true};
        }
    }
}
