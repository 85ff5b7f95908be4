/*
 * The documents a first start saves (Resources/Data/Local/NewUserData.json).
 */
namespace Gravity.DontDance
{
    public class NewUserData
    {
        public Version version;
        public Player player;
        public Inventory inventory;
        public State state;
    }
}
