using Main.Galmeno.Application.Model.Behaviour;

/// <summary>
/// An exhibition booth: an item that carries booth items (walls, rollups, screens) and the exhibitor it is rented to.
/// </summary>
public class Booth : Item
{
    public string ExhibitorID;
}
