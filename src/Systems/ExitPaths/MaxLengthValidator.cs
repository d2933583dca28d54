/*
 * Accepts an exit path only if it is non-null, the limit is positive and the path's distance is at
 * most that limit; a zero or negative limit rejects every path.
 */
using JetBrains.Annotations;
using Systems.ExitPaths.Paths;
using Zenject;


namespace Systems.ExitPaths
{
    [UsedImplicitly]
    public class MaxLengthValidator : IValidator
    {
        private readonly ExitPath   path;
        private readonly float maxLength;

        [Inject]
        public MaxLengthValidator(ExitPath path, float maxLength)
        {
            this.path   = path;
            this.maxLength = maxLength;
        }
        
        public bool Validate()
        {
            return path != null && maxLength > 0 && path.PathResult.Dist <= maxLength;
        }
    }
}
