namespace Infrastructure.LoginAuthentication.Cryptolense.Config
{
    public class CryptolenseProductId
    {
        public readonly int Id;

        public CryptolenseProductId(int id)
        {
            Id = id;
        }

        public override string ToString()
        {
            return Id.ToString();
        }
    }
}
