/*
 * Builds the German text and display time of user-facing notices about box loading, an external
 * booking connection, login, file access, network errors, presets, projects and scenes, grouped
 * into nested static classes by topic. Each entry yields a NotificationInfo whose Duration is
 * DefaultDuration, LongDuration or ShortDuration, imported from Notification through the using
 * static directive. Fixed-text entries are static fields built once when their nested class
 * initializes and shared by every caller. Entries that take a path, name, count or host are
 * methods or expression-bodied properties that build a new instance on each call. Nothing here
 * displays anything; the code only constructs values.
 */
using System;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Types;
using static Plugins.Spaghetti.GalreVik.UI.Notifications.Types.Notification;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications
{
    /// <summary>
    /// A static container only: it cannot be instantiated, and callers reach its groups as
    /// Notifications.Box, Notifications.IO and so on.
    /// </summary>
    public static class Notifications
    {
        /// <summary>
        /// Every path-carrying entry in this group uses LongDuration, while the single fixed entry
        /// uses DefaultDuration.
        /// </summary>
        public static class Box
        {
            /// <summary>
            /// The path is appended after the colon as given, and C# string concatenation treats a
            /// null path as empty, so a null argument still yields a message that simply ends in ":
            /// ".
            /// </summary>
            public static NotificationInfo LoadBoxRoomAbortedProjectFolderNotFound(string path)
            {
                return new NotificationInfo
                {
                    Message = "Aktuelles Projekt ungültig. (Projektordner existiert nicht): " + path,
                    Duration = LongDuration
                };
            }
            /// <summary>
            /// A fresh NotificationInfo is built on every call, so no two calls share an instance.
            /// Example: "proj/scenes" gives "Box konnte nicht geladen werden. Ordner für Szenen
            /// existiert nicht: proj/scenes".
            /// </summary>
            public static NotificationInfo LoadBoxRoomAbortedSceneFolderNotFound(string path)
            {
                return new NotificationInfo
                {
                    Message = "Box konnte nicht geladen werden. Ordner für Szenen existiert nicht: " + path,
                    Duration = LongDuration
                };
            }
            /// <summary>
            /// Shares the "Pfad zu Box Raum ungültig" prefix with LoadBoxRoomAbortedFileCorrupt;
            /// only the parenthetical differs, which tells a missing file apart from a faulty one.
            /// </summary>
            public static NotificationInfo LoadBoxRoomAbortedFileNotFound(string path)
            {
                return new NotificationInfo
                {
                    Message = "Pfad zu Box Raum ungültig (Datei nicht gefunden): " + path,
                    Duration = LongDuration
                };
            }
            /// <summary>
            /// Example: "proj/a.box" gives "Pfad zu Box Raum ungültig (Datei fehlerhaft):
            /// proj/a.box".
            /// </summary>
            public static NotificationInfo LoadBoxRoomAbortedFileCorrupt(string path)
            {
                return new NotificationInfo
                {
                    Message = "Pfad zu Box Raum ungültig (Datei fehlerhaft): " + path,
                    Duration = LongDuration
                };
            }
            /// <summary>
            /// Built once when Box is first initialized; every access returns that same instance,
            /// so a change made to its members through one reference would be seen by all later
            /// users.
            /// </summary>
            public static readonly NotificationInfo LoadBoxRoomAbortedNoActiveProject = new NotificationInfo
            {
                Message = "Box Räume können nur bei geöffnetem Projekt geladen werden.",
                Duration = DefaultDuration
            };
            /// <summary>
            /// A success notice, yet it uses LongDuration like the failures above, so the loaded
            /// path stays readable as long as an error path would.
            /// </summary>
            public static NotificationInfo LoadedBoxFileSuccess(string path)
            {
                return new NotificationInfo
                {
                    Message = "Box erfolgreich geladen: " + path,
                    Duration = LongDuration
                };
            }
        }

        /// <summary>
        /// Every entry here uses DefaultDuration; only the two count-based entries take an argument
        /// and build a new instance per call.
        /// </summary>
        public static class BpConnect
        {
            /// <summary>
            /// The first placeholder receives the count's text in either branch, so only the suffix
            /// depends on the count. Example: 1 gives "1 Veranstaltung geladen", while 0 or 5 give
            /// "0 Veranstaltungen geladen" and "5 Veranstaltungen geladen".
            /// </summary>
            public static NotificationInfo SuccessLoadEvents(int count) => new NotificationInfo
            {
                Message = string.Format("{0} Veranstaltung{1} geladen",
                    count == 1 ? $"{count}" : $"{count}",
                    count == 1 ? "" : "en"),
                Duration = DefaultDuration
            };

            /// <summary>
            /// Three placeholders carry the number, the stem vowel and the plural ending. Example:
            /// 1 gives "1 Vorgang geladen" and 2 gives "2 Vorgänge geladen". Only exactly 1 is
            /// singular, so 0 and negative counts also take the plural form.
            /// </summary>
            public static NotificationInfo SuccessLoadProcess(int count) => new NotificationInfo
            {
                Message = string.Format("{0} Vorg{1}ng{2} geladen",
                    count == 1 ? $"{count}" : $"{count}",
                    count == 1 ? "a" : "ä",
                    count == 1 ? "" : "e"),
                Duration = DefaultDuration
            };

            /// <summary>
            /// This entry and the next report an export that was stopped because nothing was
            /// selected, one for a process and one for an event.
            /// </summary>
            public static readonly NotificationInfo ErrorExportNoProcessSelected = new NotificationInfo
            {
                Message = "Kein Vorgang gewählt. Export abgebrochen.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorExportNoEventSelect = new NotificationInfo
            {
                Message = "Keine Veranstaltung gewählt. Export abgebrochen.",
                Duration = DefaultDuration,
            };
            /// <summary>
            /// Raised when stock is queried without a selected process; the text both states the
            /// failure and asks for a selection.
            /// </summary>
            public static readonly NotificationInfo ErrorLoadStockNoProcessSelected = new NotificationInfo
            {
                Message = "Bestand kann aktuell nicht abgefragt werden. Bitte wählen sie einen Vorgang.",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// Plain prompts without the abort wording of the export errors above.
            /// </summary>
            public static readonly NotificationInfo ErrorNoEventSelected = new NotificationInfo
            {
                Message = "Bitte wählen Sie eine Veranstaltung",
                Duration = DefaultDuration,
            };

            public static readonly NotificationInfo ErrorNoProcessSelected = new NotificationInfo
            {
                Message = "Bitte wählen sie einen Vorgang",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// Distinct from ErrorNoProcessSelected: a process is selected, but it is not usable.
            /// </summary>
            public static readonly NotificationInfo ErrorInvalidProcessSelected = new NotificationInfo
            {
                Message = "Bitte wählen sie einen gültigen Vorgang",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// The event counterpart of ErrorInvalidProcessSelected.
            /// </summary>
            public static readonly NotificationInfo ErrorInvalidEventSelected = new NotificationInfo
            {
                Message = "Keine gültige Veranstaltung gewählt",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// Reports a missing connection to the external service and asks the user to connect.
            /// </summary>
            public static readonly NotificationInfo ErrorNotConnected = new NotificationInfo
            {
                Message = "Nicht mit Welnotia verbunden. Bitte verbinden Sie sich.",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// Built with the same pattern as the following three query failures; this one reports
            /// a failed query of the articles imported into the external service.
            /// </summary>
            public static readonly NotificationInfo ErrorFailedToLoadRegisteredArticles = new NotificationInfo
            {
                Message = "Fehler beim Abfragen der in Welnotia importierten Artikel.",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// Failure of the stock query, as opposed to ErrorLoadStockNoProcessSelected, where the
            /// query could not be made.
            /// </summary>
            public static readonly NotificationInfo ErrorFailedToLoadStock = new NotificationInfo
            {
                Message = "Fehler beim Abfragen des Bestands.",
                Duration = DefaultDuration,
            };

            public static readonly NotificationInfo ErrorFailedToLoadEvents = new NotificationInfo
            {
                Message = "Fehler beim Abfragen der Veranstaltungen",
                Duration = DefaultDuration,
            };

            public static readonly NotificationInfo ErrorFailedToLoadProcesses = new NotificationInfo
            {
                Message = "Fehler beim Abfragen der Vorgänge",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// Differs from ErrorFailedToLoadRegisteredArticles: the text reports that no
            /// registered articles were found, not that the query failed, and asks for articles to
            /// be imported.
            /// </summary>
            public static readonly NotificationInfo ErrorZeroRegisteredArticles = new NotificationInfo
            {
                Message = "Keine registrierten Artikel gefunden. Bitte importieren Sie AlvaVo Artikel in Welnotia.",
                Duration = DefaultDuration,
            };


            /// <summary>
            /// A success notice that still uses DefaultDuration, like every other entry in this
            /// group.
            /// </summary>
            public static readonly NotificationInfo SuccessRegisteredArticlesUpToDate = new NotificationInfo
            {
                Message = "AlvaVo Importliste in Welnotia ist aktuell.",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// Covers a date range whose from-date is not earlier than its to-date.
            /// </summary>
            public static readonly NotificationInfo ErrorDateFromAfterTo = new NotificationInfo
            {
                Message = "Von-Datum muss zeitlich vor Bis-Datum liegen",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// This entry and ErrorInvalidProcessName, ErrorInvalidEventID and
            /// ErrorInvalidEventDate each name the single field of the selected process or event
            /// that is invalid.
            /// </summary>
            public static readonly NotificationInfo ErrorInvalidProcessDate = new NotificationInfo
            {
                Message = "Datum des gewählten Vorganges ist ungültig",
                Duration = DefaultDuration,
            };


            /// <summary>
            /// Export success notice; shared and fixed, so it names no process.
            /// </summary>
            public static readonly NotificationInfo SuccessExportProcess = new NotificationInfo
            {
                Message = "Vorgang erfolgreich exportiert",
                Duration = DefaultDuration,
            };

            public static readonly NotificationInfo ErrorInvalidEventID = new NotificationInfo
            {
                Message = "ID der gewählten Veranstaltung ist ungültig",
                Duration = DefaultDuration,
            };
            /// <summary>
            /// Date counterpart of ErrorInvalidEventID for the selected event.
            /// </summary>
            public static readonly NotificationInfo ErrorInvalidEventDate = new NotificationInfo
            {
                Message = "Datum der gewählten Veranstaltung ist ungültig",
                Duration = DefaultDuration,
            };

            public static readonly NotificationInfo ErrorInvalidProcessName = new NotificationInfo
            {
                Message = "Name des gewählten Vorganges ist ungültig",
                Duration = DefaultDuration,
            };
        }

        /// <summary>
        /// Four fixed login notices: one for each missing field, one for both missing, and one for
        /// wrong values. None of them says which value was wrong.
        /// </summary>
        public static class Credentials
        {
            public static readonly NotificationInfo MissingUsername = new NotificationInfo
            {
                Message = "Benutzername fehlt.",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// Used when both the user name and the password are absent, in contrast to
            /// MissingUsername and MissingPassword.
            /// </summary>
            public static readonly NotificationInfo MissingCredentials = new NotificationInfo
            {
                Message = "Benutzername oder Passwort fehlen.",
                Duration = DefaultDuration,
            };

            public static readonly NotificationInfo InvalidCredentials = new NotificationInfo
            {
                Message = "Benutzername oder Passwort falsch.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo MissingPassword = new NotificationInfo
            {
                Message = "Passwort fehlt.",
                Duration = DefaultDuration,
            };
        }

        /// <summary>
        /// Every entry in this group uses LongDuration, including the fixed ones.
        /// </summary>
        public static class IO
        {
            /// <summary>
            /// The path sits mid-sentence rather than after a colon. Example: "a.txt" gives
            /// "Speichern abgebrochen. a.txt existiert bereits.".
            /// </summary>
            public static NotificationInfo AbortedSaveToFileFileExists(string path)
            {
                return new NotificationInfo
                {
                    Message = "Speichern abgebrochen. " + path + " existiert bereits.",
                    Duration = LongDuration
                };
            }
            /// <summary>
            /// Read failure; FailedToWriteFile below is its write counterpart with the same shape.
            /// </summary>
            public static NotificationInfo FailedToReadFile(string path)
            {
                return new NotificationInfo
                {
                    Message = "Fehler beim Lesen der Datei: " + path,
                    Duration = LongDuration
                };
            }
            public static NotificationInfo FailedToWriteFile(string path)
            {
                return new NotificationInfo
                {
                    Message = "Fehler beim Schreiben der Datei: " + path,
                    Duration = LongDuration
                };
            }
            /// <summary>
            /// An expression-bodied property, so each read builds a new instance, unlike the static
            /// fields. It takes no path.
            /// </summary>
            public static NotificationInfo FailedToCreateProject => new NotificationInfo
            {
                Message = "Fehler beim Erstellen des Projektes",
                Duration = LongDuration
            };
            /// <summary>
            /// The message speaks of copying the texture, so this covers the copy step of an
            /// import.
            /// </summary>
            public static NotificationInfo FailedToImportTexture(string path)
            {
                return new NotificationInfo
                {
                    Message = "Fehler beim Kopieren der Textur: " + path,
                    Duration = LongDuration
                };
            }

            /// <summary>
            /// No space follows the colon. Example: "a.txt" gives "Datei nicht gefunden:a.txt".
            /// </summary>
            public static NotificationInfo FileNotFound(string path)
            {
                return new NotificationInfo
                {
                    Message = "Datei nicht gefunden:" + path,
                    Duration = LongDuration
                };
            }
            /// <summary>
            /// Success notice that uses LongDuration, matching the other path messages in this
            /// group.
            /// </summary>
            public static NotificationInfo CreateFileSuccess(string path)
            {
                return new NotificationInfo
                {
                    Message = "Datei erfolgreich erstellt: " + path,
                    Duration = LongDuration
                };
            }

            /// <summary>
            /// Built once when IO is first initialized; each read returns that shared instance.
            /// </summary>
            public static NotificationInfo FailedToLoadAsset = new NotificationInfo
            {
                Message = "Asset konnte nicht geladen werden.",
                Duration = LongDuration
            };
        }

        /// <summary>
        /// Every entry uses DefaultDuration; the host-based methods pass ip and port to
        /// string.Format as "{0}:{1}".
        /// </summary>
        public static class Network
        {
            /// <summary>
            /// Example: ("srv", 8080) gives "Zeitüberschreitung der Anfrage srv:8080".
            /// string.Format writes a null ip as empty text, giving ":8080".
            /// </summary>
            public static NotificationInfo Timeout(string ip, int port) => new NotificationInfo
            {
                Message = string.Format("Zeitüberschreitung der Anfrage {0}:{1}", ip, port),
                Duration = DefaultDuration
            };

            /// <summary>
            /// Same host formatting as Timeout, used when the server cannot be found at all.
            /// </summary>
            public static NotificationInfo ServerNotFound(string ip, int port) => new NotificationInfo
            {
                Message = string.Format("Server nicht gefunden {0}:{1}", ip, port),
                Duration = DefaultDuration
            };

            /// <summary>
            /// Here the host follows the request to reconnect. Example: ("srv", 80) gives
            /// "Verbindung getrennt. Bitte verbinden Sie sich erneut srv:80".
            /// </summary>
            public static NotificationInfo LostConnection(string ip, int port) => new NotificationInfo
            {
                Message = string.Format("Verbindung getrennt. Bitte verbinden Sie sich erneut {0}:{1}", ip, port),
                Duration = DefaultDuration
            };

            /// <summary>
            /// This entry and the next two share one sentence shape and differ only in the
            /// qualifier: none, "Allgemeiner" or "Unbekannter".
            /// </summary>
            public static NotificationInfo ConnectionError(string ip, int port) => new NotificationInfo
            {
                Message = string.Format("Netzwerkfehler bei Verbindung mit {0}:{1}", ip, port),
                Duration = DefaultDuration
            };

            public static NotificationInfo GeneralNetworkError(string ip, int port) => new NotificationInfo
            {
                Message = string.Format("Allgemeiner Netzwerkfehler bei Verbindung mit {0}:{1}", ip, port),
                Duration = DefaultDuration
            };

            public static NotificationInfo UnknownNetworkError(string ip, int port) => new NotificationInfo
            {
                Message = string.Format("Unbekannter Netzwerkfehler bei Verbindung mit {0}:{1}", ip, port),
                Duration = DefaultDuration
            };

            /// <summary>
            /// Input checks that report an empty host field or port field before any connection is
            /// tried.
            /// </summary>
            public static readonly NotificationInfo MissingIP = new NotificationInfo
            {
                Message = "IP Adresse fehlt.",
                Duration = DefaultDuration,
            };

            public static readonly NotificationInfo MissingPort = new NotificationInfo
            {
                Message = "Port fehlt.",
                Duration = DefaultDuration,
            };
        }

        /// <summary>
        /// Every entry here uses DefaultDuration, including the two methods that embed names.
        /// </summary>
        public static class Preset
        {
            /// <summary>
            /// Reports that an update fell back to creating a new preset. No space follows the
            /// colon. Example: "Saal" gives "...Neue Vorlage erstellt:Saal".
            /// </summary>
            public static NotificationInfo UpdatePresetCreatedPresetForActiveScene(string presetName)
            {
                return new NotificationInfo
                {
                    Message = "Nur die Vorlage der aktuellen Szene kann aktualisiert werden. Neue Vorlage erstellt:" +
                              presetName,
                    Duration = DefaultDuration
                };
            }

            /// <summary>
            /// Takes the clashing name first and the name actually used second. Example: ("A",
            /// "A2") gives "Vorlage mit Namen A existiert bereits. Umbenannt in A2".
            /// </summary>
            public static NotificationInfo PresetExistedSavedUnderNewName(string existed, string newName)
            {
                return new NotificationInfo
                {
                    Message = "Vorlage mit Namen " + existed + " existiert bereits. Umbenannt in " + newName,
                    Duration = DefaultDuration
                };
            }

            /// <summary>
            /// Preset creation needs a loaded scene.
            /// </summary>
            public static readonly NotificationInfo ErrorCreateNoScene = new NotificationInfo
            {
                Message = "Vorlagen können nur bei geladener Szene erstellt werden.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorUpdateNoScene = new NotificationInfo
            {
                Message = "Vorlagen können nur bei geladener Szene erstellt werden.",
                Duration = DefaultDuration,
            };
            /// <summary>
            /// Worded as a warning ("Achtung") rather than an error: more seats have been placed
            /// than the PAX figure gives.
            /// </summary>
            public static readonly NotificationInfo SeatCountOverPaxCount = new NotificationInfo
            {
                Message = "Achtung: Sie haben aktuell mehr Sitze platziert als derzeit PAX angegeben.",
                Duration = DefaultDuration,
            };
            /// <summary>
            /// Update needs a chosen preset.
            /// </summary>
            public static readonly NotificationInfo ErrorUpdateNoPreset = new NotificationInfo
            {
                Message = "Aktuell keine Vorlage gewählt. Vorlage kann nicht aktualisiert werden.",
                Duration = DefaultDuration,
            };
            /// <summary>
            /// This entry and the next four are the load failures, each naming one missing or
            /// mismatched prerequisite: scene, preset, room, box and scene owner.
            /// </summary>
            public static readonly NotificationInfo ErrorLoadPresetNoScene = new NotificationInfo
            {
                Message = "Vorlage konnte nicht geladen werden, da keine Szene geladen ist.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorLoadPresetNoPreset = new NotificationInfo
            {
                Message = "Vorlage konnte nicht geladen werden, da keine gewählt wurde.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorLoadPresetNoRoom = new NotificationInfo
            {
                Message = "Vorlage konnte nicht geladen werden, da kein Raum aktiv ist.",
                Duration = DefaultDuration,
            };
            /// <summary>
            /// The preset exists but belongs to another box.
            /// </summary>
            public static readonly NotificationInfo ErrorLoadPresetDoesNotMatchBox = new NotificationInfo
            {
                Message = "Vorlage konnte nicht geladen werden. Die Vorlage gehört nicht zu dieser Box.",
                Duration = DefaultDuration,
            };
            /// <summary>
            /// The preset exists but belongs to another scene.
            /// </summary>
            public static readonly NotificationInfo ErrorLoadPresetDoesNotMatchScene = new NotificationInfo
            {
                Message = "Vorlage konnte nicht geladen werden. Die Vorlage gehört nicht zu dieser Szene.",
                Duration = DefaultDuration,
            };
            /// <summary>
            /// This entry and the next two are the create checks, in the order project, empty name
            /// and duplicate name.
            /// </summary>
            public static readonly NotificationInfo ErrorCreateNoProjectActive = new NotificationInfo
            {
                Message = "Vorlagen können nur bei geöffnetem Projekt erstellt werden.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorCreateNameEmpty = new NotificationInfo
            {
                Message = "Der Vorlagenname darf nicht leer sein.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorCreateNameExists = new NotificationInfo
            {
                Message = "Der Vorlagenname muss einzigartig sein.",
                Duration = DefaultDuration,
            };
            /// <summary>
            /// Delete needs an open project and a selected preset.
            /// </summary>
            public static readonly NotificationInfo ErrorDeleteNoProject = new NotificationInfo
            {
                Message = "Vorlagen können nur bei geöffnetem Projekt gelöscht werden.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorDeleteNoPreset = new NotificationInfo
            {
                Message = "Keine Vorlage ausgewählt.",
                Duration = DefaultDuration,
            };
            /// <summary>
            /// Rename checks mirror the create checks and add ErrorRenamePresetNameMismatch, which
            /// reports that the selected preset is invalid.
            /// </summary>
            public static readonly NotificationInfo ErrorRenameNoProject = new NotificationInfo
            {
                Message = "Vorlagen können nur bei geöffnetem Projekt umbenannt werden.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorRenameNoPreset = new NotificationInfo
            {
                Message = "Keine Vorlage ausgewählt.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorRenamePresetNameMismatch = new NotificationInfo
            {
                Message = "Die selektierte Vorlage ist ungültig",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorRenameNameEmpty = new NotificationInfo
            {
                Message = "Der Vorlagenname darf nicht leer sein.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorRenameNameExists = new NotificationInfo
            {
                Message = "Der Vorlagenname muss einzigartig sein.",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// Save needs an open project and a selected preset.
            /// </summary>
            public static readonly NotificationInfo ErrorSaveNoProject = new NotificationInfo
            {
                Message = "Vorlagen können nur bei geöffnetem Projekt gespeichert werden.",
                Duration = DefaultDuration,
            };
            public static readonly NotificationInfo ErrorSaveNoPreset = new NotificationInfo
            {
                Message = "Keine Vorlage ausgewählt.",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// A general notice that no preset is chosen, not tied to create, load, rename, delete
            /// or save.
            /// </summary>
            public static readonly NotificationInfo ErrorNoPresetSelected = new NotificationInfo
            {
                Message = "Keine Vorlage gewählt.",
                Duration = DefaultDuration,
            };
        }

        /// <summary>
        /// Path- and name-based entries use LongDuration, SuccessSave alone uses ShortDuration, and
        /// the remaining fixed entries use DefaultDuration.
        /// </summary>
        public static class Project
        {
            /// <summary>
            /// The "\n" puts the path on its own second line. Example: "proj" gives "Neues Projekt
            /// angelegt" followed by "proj" on the next line.
            /// </summary>
            public static NotificationInfo SuccessCreate(string path) => new NotificationInfo
            {
                Message = "Neues Projekt angelegt\n" + path,
                Duration = LongDuration,
            };

            /// <summary>
            /// Load failure because the project file does not exist; ErrorLoadFileCorrupt covers a
            /// file that exists but is faulty.
            /// </summary>
            public static NotificationInfo ErrorLoadFileNotFound(string path) => new NotificationInfo
            {
                Message = "Kein Projekt geladen (Datei existiert nicht): " + path,
                Duration = LongDuration,
            };

            /// <summary>
            /// Expression-bodied, so each read builds a new instance; it reports that the user
            /// cancelled the save.
            /// </summary>
            public static NotificationInfo UserAbortedSave => new NotificationInfo
            {
                Message = "Projekt nicht gespeichert. Vorgang durch Benutzer abgebrochen",
                Duration = LongDuration
            };

            /// <summary>
            /// No space follows the colon. Example: "p.proj" gives "...(Datei fehlerhaft):p.proj".
            /// </summary>
            public static NotificationInfo ErrorLoadFileCorrupt(string path) => new NotificationInfo
            {
                Message = "Projekt konnte nicht geladen werden (Datei fehlerhaft):" + path,
                Duration = LongDuration
            };
            /// <summary>
            /// Example: ("p.proj", 2) gives "Projekt: p.proj erfolgreich geladen. [2 Vorlagen]".
            /// The count is written as given, so 0 appears as "[0 Vorlagen]".
            /// </summary>
            public static NotificationInfo SuccessLoadProject(string path, int presetCount)
            {
                return new NotificationInfo
                {
                    Message = string.Format("Projekt: {0} erfolgreich geladen. [{1} Vorlagen]", path, presetCount),
                    Duration = LongDuration
                };
            }


            /// <summary>
            /// Same format as SuccessLoadProject but says "aktiviert", which separates switching
            /// the active project from loading one.
            /// </summary>
            public static NotificationInfo SuccessSetProject(string path, int presetCount)
            {
                return new NotificationInfo
                {
                    Message = string.Format("Projekt: {0} erfolgreich aktiviert. [{1} Vorlagen]", path, presetCount),
                    Duration = LongDuration
                };
            }
            /// <summary>
            /// Both names are wrapped in double quotes. Example: ("Standard", "Saal") gives
            /// "Vorlage "Standard" für Raum "Saal" importiert.".
            /// </summary>
            public static NotificationInfo SuccessImportPreset(string presetName, string roomName)
            {
                return new NotificationInfo
                {
                    Message = "Vorlage \"" + presetName + "\" für Raum \"" + roomName + "\" importiert.",
                    Duration = LongDuration
                };
            }
            /// <summary>
            /// Same shape as SuccessImportPreset, with text added to say that the preset was also
            /// updated.
            /// </summary>
            public static NotificationInfo SuccessImportAndUpdatePreset(string presetName, string roomName)
            {
                return new NotificationInfo
                {
                    Message = "Vorlage \"" + presetName + "\" für Raum \"" + roomName +
                              "\" importiert und aktualisiert.)",
                    Duration = LongDuration
                };
            }

            /// <summary>
            /// The only entry in the file that uses ShortDuration.
            /// </summary>
            public static readonly NotificationInfo SuccessSave = new NotificationInfo
            {
                Message = "Erfolgreich gespeichert",
                Duration = ShortDuration,
            };

            /// <summary>
            /// Creation was requested with no path given.
            /// </summary>
            public static readonly NotificationInfo ErrorCreatePathNull = new NotificationInfo
            {
                Message = "Projekt nicht angelegt. Kein Pfad angegeben",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// A general notice that no project is active; the Box and Preset groups have their own
            /// action-specific versions.
            /// </summary>
            public static readonly NotificationInfo ErrorNoActiveProject = new NotificationInfo
            {
                Message = "Kein aktives Projekt",
                Duration = DefaultDuration,
            };

            /// <summary>
            /// A folder was given but is not usable for a new project.
            /// </summary>
            public static readonly NotificationInfo ErrorCreateFolderInvalid = new NotificationInfo
            {
                Message = "Projekt nicht angelegt. Ungültiger Ordner.",
                Duration = DefaultDuration,
            };
        }
        /// <summary>
        /// Holds a single entry.
        /// </summary>
        public static class Scene
        {

            /// <summary>
            /// The index is written after the text exactly as passed. Example: -1 gives "Szene
            /// konnte nicht geladen werden. Index ungültig -1".
            /// </summary>
            public static NotificationInfo ErrorLoadSceneInvalidIndex(int index) => new NotificationInfo
            {
                Message = string.Format("Szene konnte nicht geladen werden. Index ungültig {0}", index),
                Duration = DefaultDuration,
            };
        }

    }
}
