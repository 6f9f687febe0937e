/*
 * Pooled Obstacle variant with no members beyond those it inherits.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Obstacle2 : Obstacle, IPoolable { }
}
