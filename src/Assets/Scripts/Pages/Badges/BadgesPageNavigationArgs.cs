/*
 * Carries a single read-only NeedShowNewBades flag, set at construction.
 */
namespace Assets.Scripts.Pages.Badges
{
    public class BadgesPageNavigationArgs
    {
        public BadgesPageNavigationArgs(bool needShowNewBades)
        {
            NeedShowNewBades = needShowNewBades;
        }

        public bool NeedShowNewBades { get; private set; }
    }
}
