/*
 * One machine entry on a key: its DeviceId, activation date and IP. ToString joins them as
 * id:date:ip, and KeyVerificator uses ActivationDate as the start of a trial key's period.
 */
using System;

namespace Infrastructure.LoginAuthentication.Identification
{
    public class ActivatedDevice
    {
        public DeviceId DeviceId;
        public DateTime ActivationDate;
        public string Ip;

        public ActivatedDevice(string ip, DateTime activationDate, DeviceId deviceId)
        {
            Ip = ip;
            ActivationDate = activationDate;
            DeviceId = deviceId;
        }

        public override string ToString() => $"{this.DeviceId}:{this.ActivationDate}:{this.Ip}";
    }
}
