/*
 * Declares an item subclass that adds nothing and is marked obsolete.
 */
using System;
using Main.Galmeno.Application.Model.Behaviour;

namespace MainScripts
{
    [Obsolete("Is this class in use at all? Where and why?")]
    public class Wall : Item
    { }
}
