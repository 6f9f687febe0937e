/*
 * Subclass of Sound that adds no behavior and keeps its starting pool count of 20.
 */
namespace Telretor.Audio.Entities
{

public class SoundSpatial : Sound, Telretor.Entities.IPoolable
{
    public override int GetPoolStartElementsCount()
    {
        return 20;
    }
}

} // namespace Telretor.Audio.Entities
