/*
 * Poolable audio player node, playing through Node, with a starting pool count of 20.
 */
namespace Telretor.Audio.Entities
{

public class Sound : Node, Telretor.Entities.IPoolable
{
    public override int GetPoolStartElementsCount()
    {
        return 20;
    }
}

} // namespace Telretor.Audio.Entities
