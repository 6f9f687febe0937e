/*
 * Pooled Obstacle variant with no code of its own here.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Obstacle4 : Obstacle, IPoolable { }
}
