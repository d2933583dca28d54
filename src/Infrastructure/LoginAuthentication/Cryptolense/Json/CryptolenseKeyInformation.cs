using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Infrastructure.LoginAuthentication.Cryptolense.Json
{
  /// <summary>
  /// The "licenseKey" object of the Cryptolens Web API's answer.
  /// </summary>
  public class CryptolenseKeyInformation
  {
    public string Key { get; set; }
    public DateTime Created { get; set; }
    public DateTime Expires { get; set; }
    public int Period { get; set; }
    public bool Block { get; set; }
    [JsonProperty("trialActivation")]
    public bool IsTrialKey { get; set; }
    public int MaxNoOfMachines { get; set; }
    public List<ActivatedMachineData> ActivatedMachines { get; set; }
  }
}
