/*
 * Pooled EgyptPart variant with no code of its own here.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class EgyptPart4 : EgyptPart, IPoolable { }
}
