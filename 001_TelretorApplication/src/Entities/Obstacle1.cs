/*
 * Pooled Obstacle variant; all of its behavior comes from Obstacle.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Obstacle1 : Obstacle, IPoolable { }
}
