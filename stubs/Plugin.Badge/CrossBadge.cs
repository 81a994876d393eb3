// Stand-in for Xamarin.Badge.Plugin (Plugin.Badge, not served): the count shown on the app's launcher icon.
namespace Plugin.Badge
{
    public interface IBadge
    {
        void ClearBadge();
    }

    public static class CrossBadge
    {
        static readonly IBadge current = new BadgeImplementation();

        public static IBadge Current => current;
    }

    class BadgeImplementation : IBadge
    {
        // There is no launcher icon on this machine, so there is no badge to clear.
        public void ClearBadge()
        {
        }
    }
}
