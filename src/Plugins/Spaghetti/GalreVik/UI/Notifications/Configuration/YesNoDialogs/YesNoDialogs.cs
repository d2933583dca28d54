/*
 * Builds ready-made YesNoDialogInfo values for common confirmations: a high object count warning,
 * overwriting files and presets, deleting, and leaving the program. Each factory sets a fixed
 * German message and Modal = true, and passes the two callbacks through unchanged. Title, button
 * texts, icon and duration stay null, so YesNoDialog keeps its buttons' first label texts. Callers
 * hand the result to NotificationSystem.CreateDialog, which queues it until a DialogUISystem is
 * registered. The nested classes group deletion, overwrite and exit prompts, and prompts for
 * presets.
 */
using System;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.YesNoDialogs
{
    public static class YesNoDialogs
    {
        /// <summary>
        /// Both actions are optional; with a null action, that button only closes the dialog,
        /// because YesNoDialog invokes the action with ?. before its close callback.
        /// </summary>
        public static YesNoDialogInfo PlaceHighObjectCount(Action? yesAction = null, Action? noAction = null)
        {
            return new()
            {
                Message = "Achtung: Die Anzahl der zu platzierenden Objekte könnte ihre Performance beinflussen!",
                Modal = true,
                YesAction = yesAction,
                NoAction = noAction,
            };
        }

        
        /// <summary>
        /// The path is joined into the message as given; string concatenation turns a null path
        /// into an empty gap, not an exception.
        /// </summary>
        public static YesNoDialogInfo FileExistsOverwrite(string path, Action? yesAction = null, Action? noAction = null)
        {
            return new()
            {
                Message = "Datei " + path + " existiert bereits. Überschreiben?",
                Modal = true,
                YesAction = yesAction,
                NoAction = noAction,
            };
        }

        /// <summary>
        /// Generic prompts for destructive steps; unlike FileExistsOverwrite, ConfirmOverwrite here
        /// names no file.
        /// </summary>
        public static class DestructiveOperation
        {
            public static YesNoDialogInfo ConfirmDeletion(Action? yesAction = null, Action? noAction = null)
            {
                return new YesNoDialogInfo
                {
                    Message = "Wirklich löschen?",
                    Modal = true,
                    YesAction = yesAction,
                    NoAction = noAction,
                };
            }
            
            public static YesNoDialogInfo ConfirmOverwrite(Action? yesAction = null, Action? noAction = null)
            {
                return new YesNoDialogInfo
                {
                    Message = "Datei überschreiben?",
                    Modal = true,
                    YesAction = yesAction,
                    NoAction = noAction,
                };
            }
            
            public static YesNoDialogInfo ConfirmExitProgram(Action? yesAction = null, Action? noAction = null)
            {
                return new YesNoDialogInfo
                {
                    Message = "Programm wirklich verlassen?",
                    Modal = true,
                    YesAction = yesAction,
                    NoAction = noAction,
                };
            }
        }

        public static class Preset
        {
            /// <summary>
            /// The preset name is concatenated into the text like the path in FileExistsOverwrite,
            /// so a null name leaves an empty gap.
            /// </summary>
            public static YesNoDialogInfo ConfirmOverwrite(string name, Action ? yesAction = null, Action ? noAction = null)
            {
                return new YesNoDialogInfo
                {
                    Message = "Die Vorlage " + name + " existiert bereits. Wollen Sie sie überschreiben?",
                    Modal = true,
                    YesAction = yesAction,
                    NoAction = noAction,
                };
            }
            
          
            public static YesNoDialogInfo ConfirmDelete(Action ? yesAction = null, Action ? noAction = null)
            {
                return new YesNoDialogInfo
                {
                    Message = "Vorlage wirklich löschen?",
                    Modal = true,
                    YesAction = yesAction,
                    NoAction = noAction,
                };
            }
        }
    }
}
