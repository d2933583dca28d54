/*
 * Holds a license serial string and treats a null, empty or whitespace-only serial as empty.
 */
namespace Infrastructure.LoginAuthentication.Cryptolense.Keys
{
  public class CryptolenseSerial
  {
    public readonly string Serial;

    public CryptolenseSerial(string serial)
    {
      Serial = serial;
    }

    public bool IsEmpty()
    {
      return string.IsNullOrWhiteSpace(Serial);
    }

    public override string ToString()
    {
      // A null serial prints as empty text instead of throwing.
      return Serial ?? "";
    }
  }
}
