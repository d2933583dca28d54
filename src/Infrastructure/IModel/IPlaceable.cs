namespace Infrastructure.IModel
{
    public interface IPlaceable
    {
    }
}
