/*
 * Contract that lists the available addressable prefabs and, separately, their available keys as
 * strings.
 */
using System.Collections.Generic;

namespace Controller.Repositories.Prefabs
{
    public interface IPrefabCatalog
    {
        
        IList<AddressablePrefab> GetAvailablePrefabs();
        IList<string> GetAvailableKeys();
    }
}
