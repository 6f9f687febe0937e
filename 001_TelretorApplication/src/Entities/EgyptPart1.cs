/*
 * Pooled EgyptPart variant with no members beyond those it inherits.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class EgyptPart1 : EgyptPart, IPoolable { }
}
