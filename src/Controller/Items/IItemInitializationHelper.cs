/*
 * Declares one hook that sets up an item after creation, which ItemFactory calls after each
 * instantiation.
 */
using System;
using Infrastructure.IModel;

namespace Controller.Items
{
    [Obsolete("This interface should be removed, but it is currently required to provide a way to instantiate Spaghetti code and components from within our clean architecture")]
    public interface IItemInitializationHelper
    {
        void InitializeItem(IItem item);
    }
}
