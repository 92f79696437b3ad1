/*
 * Lists the name packs as fixed numeric values, DEFAULT and UltraWorld.
 */
namespace cyberio
{
    public enum NamePack
    {
        DEFAULT = 11,
        UltraWorld = 16
    }
}
