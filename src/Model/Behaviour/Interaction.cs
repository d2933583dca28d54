/*
 * Two interaction kinds are defined: None and Triggeranim.
 */
namespace Model.Behaviour
{
	public enum Interaction
	{
		None, 
        Triggeranim
	}
}
