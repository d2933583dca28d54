/*
 * Pairs a connection status with the exception that caused it; the constructor sets both, and they
 * stay public fields.
 */
using System;
using Infrastructure.LoginAuthentication.Licensing;
using UnityEngine;
using UnityEngine.Networking;

namespace Plugins.Spaghetti.GalreVik.BpConnect
{
    public class BpConnectionError
    {
        public BpConnectionStatus Status;
        public Exception Exception;

        public BpConnectionError(Exception ex, BpConnectionStatus status)
        {
            Exception = ex;
            Status = status;
        }
        
    }
}
