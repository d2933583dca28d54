namespace Plugins.Spaghetti.GalreVik.BpConnect
{
    /// <summary>
    /// The state of the connection to the BanquetProfi server, with a message saying what happened.
    /// </summary>
    public class BpConnectionStatus
    {
        public enum ConnectionStatus
        {
            NotChecked,
            Checking,
            Fine,
            ERROR_0_HTTP_DISCONNECT,
            ERROR_1_HTTP_FAIL,
            ERROR_2_HTTP_TIMEOUT,
            ERROR_3_CREDENTIALS_MISSING,
            ERROR_4_CREDENTIALS_INVALID,
            ERROR_5_CREDENTIALS_NOT_FOUND,
            ERROR_6_HTTP,
            ERROR_7_HTTP_CONNECTION,
            ERROR_8_HTTP_PROXY,
            ErrorOffMode,
            ErrorConnectingToServer,
            ErrorExportDateNotAvailable,
            ErrorSendingEvents,
            ErrorCheckingUser,
            ErrorDatesNotEqual,
            ErrorNoRela,
        }

        public ConnectionStatus Value { get; }
        public string Message { get; }

        public BpConnectionStatus(ConnectionStatus value, string message = "")
        {
            Value = value;
            Message = message;
        }
    }
}
