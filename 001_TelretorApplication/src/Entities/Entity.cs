/*
 * A Node subclass with no members; Falcon and PresetElement derive from it.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Entity : Node
    {
    }
}
