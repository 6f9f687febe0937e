/*
 * Poolable audio player node with a starting pool count of five.
 */
namespace Telretor.Audio.Entities
{

public class Music : Node, Telretor.Entities.IPoolable
{
    public override int GetPoolStartElementsCount()
    {
        return 5;
    }
}

} // namespace Telretor.Audio.Entities
