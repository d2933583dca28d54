/*
 * Login front end over CryptolenseApi: TryLogin registers this machine, using the trial key when
 * no serial is passed, and wraps the activation result in a LoginResult; DeregisterMachine is
 * passed straight through.
 */
using Cysharp.Threading.Tasks;
using Infrastructure.LoginAuthentication.Cryptolense.Keys;
using Infrastructure.LoginAuthentication.Cryptolense.Results;

namespace Infrastructure.LoginAuthentication.Cryptolense
{
    public class CryptolenseAuthenticationSystem
    {
        private readonly CryptolenseApi cryptolense;
    
        public CryptolenseAuthenticationSystem(CryptolenseApi cryptolense)
        {
            this.cryptolense = cryptolense;
        }
        
        /// <summary>
        /// The default null serial takes the trial-key path in RegisterMachine.
        /// </summary>
        public async UniTask<LoginResult> TryLogin(CryptolenseSerial serial = null) =>
            new LoginResult(await cryptolense.RegisterMachine(serial));
        
        public async UniTask<CryptolenseDeactivationResult> DeregisterMachine(CryptolenseSerial serial) => await cryptolense.DeregisterMachine(serial);
    }
}
