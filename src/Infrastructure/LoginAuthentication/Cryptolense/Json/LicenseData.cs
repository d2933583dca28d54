/*
 * Maps one activated-machine entry from the license JSON, read by Newtonsoft.Json through the
 * property names given in the attributes.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Infrastructure.LoginAuthentication.Cryptolense.Json
{
  [UsedImplicitly]
  public class ActivatedMachineData
  {
    [JsonProperty("mid")]
    public string Mid { get; set; }
    [JsonProperty("ip")]
    public string IP { get; set; }
    [JsonProperty("time")]
    public System.DateTime Time { get; set; }

    public override string ToString()
    {
      // Comma-joined with no escaping, so a comma inside a value makes the parts ambiguous.
      return $"{Mid},{IP},{Time}";
    }
  }
}
