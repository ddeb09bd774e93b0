/*
 * Holds one placed badge: sprite name, local x and y, and board index, fixed at construction, as
 * saved and restored by OptionsProvider.
 */
namespace Assets.Scripts.Pages.Badges
{
    public class BadgeModel
    {
        public BadgeModel(string name, float x, float y, int boardNumber)
        {
            Name = name;
            X = x;
            Y = y;
            BoardNumber = boardNumber;
        }

        public string Name { get; private set; }

        public float X { get; private set; }

        public float Y { get; private set; }

        public int BoardNumber { get; private set; }
    }
}
