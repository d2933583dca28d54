/*
 * Holds the current license type as a reactive property that starts at Blocked. Each setter uses
 * SetValueAndForceNotify, so subscribers to OnDemoChange hear every call, even when the value is
 * unchanged.
 */
using System;
using UniRx;

namespace Infrastructure.LoginAuthentication.Licensing
{
    public class License
    {
        private readonly ReactiveProperty<LicenseType> type = new ReactiveProperty<LicenseType>(LicenseType.Blocked);

        public IObservable<LicenseType> OnDemoChange => type.AsObservable();
        public LicenseType Type => type.Value;

        public void SetDemoVersion() => type.SetValueAndForceNotify(LicenseType.DemoVersion);
        public void SetFullVersion() => type.SetValueAndForceNotify(LicenseType.FullVersion);
        public void BlockLicense() => type.SetValueAndForceNotify(LicenseType.Blocked);
    }
}
