/*
 * Pooled Obstacle variant that relies entirely on the Obstacle base.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Obstacle5 : Obstacle, IPoolable { }
}
