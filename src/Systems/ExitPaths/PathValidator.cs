/*
 * Passes only when every injected validator passes, stopping at the first one that fails; with no
 * validators, All returns true, so Validate succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;


namespace Systems.ExitPaths
{
    public class PathValidator
    {
        private MaxLengthValidator maxLengthValidator;
        private readonly List<IValidator> validators;

        [Inject]
        public PathValidator(IEnumerable<IValidator> validators)
        {
            this.validators = validators.ToList();
        }
        
        public bool Validate()
        {
            return validators.All(v => v.Validate());
        }
    }
}
